/*
 * Maps the FileType values to the file endings that the repository search uses. It also supplies
 * the full list of display model endings for multi-type searches.
 */
using System.Collections.Generic;

namespace Autodesk.Map.IM.Display.ResourceManager
{
   internal class FileTypeEndingHandler
   {
      internal static string GetEnding(FileType fileType)
      {
         switch(fileType)
         {
            case FileType.TopobaseDisplayModel:
               return ".tbdm";

            case FileType.TopobaseDisplayModelMap:
               return ".tbdmmap";

            case FileType.FeatureSource:
               return ".FeatureSource";

            case FileType.Layer:
               return ".layer";

            case FileType.SymbolLibrary:
               return ".symbollibrary";
            
            // All and AllDisplayModelFiles get an empty ending. For All, ResourceService turns
            // this into the search pattern "*", so every file matches.
            default:
               return string.Empty;
         }
      }

      /// <summary>
      /// Holds the same five endings that GetEnding returns, so the two must be kept in step.
      /// </summary>
      internal static List<string> GetAllDisplayModelFileTypes()
      {
         List<string> result = new List<string>();

         result.Add(".tbdm");
         result.Add(".tbdmmap");
         result.Add(".FeatureSource");
         result.Add(".layer");
         result.Add(".symbollibrary");
         
         return result;
      }
   }
}
