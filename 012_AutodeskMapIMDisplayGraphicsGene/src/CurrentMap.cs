/*
 * Looks up the map currently shown in an AutoCAD document, using the map management service for
 * that document's database, and returns null when the database holds no maps. MapGuide and SEH
 * failures are rethrown as GraphicsGenerationException with one shared message, keeping the
 * original as the inner exception.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    static internal class CurrentMap
    {
        /// <summary>
        /// Get current map
        /// </summary>
        /// <param name="document">the autocad document</param>
        /// <returns>current map</returns>
        /// <exception cref="GraphicsGenerationException"></exception>
        static internal AcMapMap Get(Document document)
        {
            try
            {
                // get current map
                var mapService = AcMapMapManagementService.GetInstance(document.Database);
                // The count check comes first so that a document without maps yields null instead
                // of reading CurrentMap.
                if (mapService.Maps.Count == 0)
                {
                    return null;
                }
                return mapService.CurrentMap;
            }
            catch (MgException e)
            {
                throw new GraphicsGenerationException(Properties.Resources.ExceptionCanNotGetMap, e);
            }
            catch (System.Runtime.InteropServices.SEHException e)
            {
                throw new GraphicsGenerationException(Properties.Resources.ExceptionCanNotGetMap, e);
            }
        }
    }
}
