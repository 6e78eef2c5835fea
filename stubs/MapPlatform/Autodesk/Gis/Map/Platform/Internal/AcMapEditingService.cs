// Stand-in for the map platform's editing service: digitizes a point, line string or polygon on the command line into a geometry property.
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform.Utils;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapEditingService
    {
        private static readonly AcMapEditingService instance = new AcMapEditingService();

        public enum MapActionTypes
        {
            Point,
            Curve,
            Polygon,
        }

        public enum DigitizeReturnCodes
        {
            OK,
            Cancelled,
            Error,
        }

        public static AcMapEditingService GetInstance() => instance;

        /// <summary>Reads one point; the geometry goes into <paramref name="properties"/>. Returns a <see cref="DigitizeReturnCodes"/>.</summary>
        public int AcquirePoint(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 1, c => new MgPoint(c[0]));
        }

        /// <summary>Reads vertices until an empty answer, at least two.</summary>
        public int AcquireLineString(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 2, c => new MgLineString(c));
        }

        /// <summary>Reads vertices until an empty answer, at least three; the ring is closed.</summary>
        public int AcquirePolygon(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 3, c => new MgPolygon(c));
        }

        private static int Acquire(AcMapLayer layer, MgPropertyCollection properties, string lead, int minimum, System.Func<List<MgCoordinate>, MgGeometry> create)
        {
            Editor editor = Util.AcadEditor;
            if (editor == null)
                return (int)DigitizeReturnCodes.Error;
            var coordinates = new List<MgCoordinate>();
            while (minimum > 1 || coordinates.Count == 0)
            {
                PromptPointResult result = editor.GetPoint(new PromptPointOptions(lead) { AllowNone = coordinates.Count >= minimum });
                if (result.Status == PromptStatus.None)
                    break;
                if (result.Status != PromptStatus.OK)
                    return (int)DigitizeReturnCodes.Cancelled;
                coordinates.Add(new MgCoordinate(result.Value.X, result.Value.Y));
            }
            string name = layer == null ? "Geometry" : layer.GetFeatureGeometryName();
            using (var writer = new MgAgfReaderWriter())
                properties.Add(new MgGeometryProperty(name, writer.Write(create(coordinates))));
            return (int)DigitizeReturnCodes.OK;
        }
    }
}
