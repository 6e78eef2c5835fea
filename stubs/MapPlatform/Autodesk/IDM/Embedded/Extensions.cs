// Stand-in for the embedded drawing engine's reader helpers.
namespace Autodesk.IDM.Embedded
{
    public static class Extensions
    {
        /// <summary>Unpacks the drawing's database of the id to the file, reporting no progress.</summary>
        public static void ReadAndDecompressSqLiteDatabase(this IEmbeddedFileReader reader, string id, string fileName)
        {
            reader.ReadAndDecompressSqLiteDatabase(id, fileName, null);
        }
    }
}
