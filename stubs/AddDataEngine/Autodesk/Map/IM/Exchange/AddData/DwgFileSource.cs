// Stand-in for the add-data engine's drawing source: a drawing file read through the design service provider.
namespace Autodesk.Map.IM.Exchange.AddData
{
    public class DwgFileSource : GisFileSource
    {
        /// <summary>Drawings are read, not written back.</summary>
        public override bool SupportsMergeBack => false;
    }
}
