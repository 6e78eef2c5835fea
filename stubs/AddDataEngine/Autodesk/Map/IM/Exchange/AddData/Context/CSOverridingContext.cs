// Stand-in for the add-data engine's coordinate system of a source's spatial context: the one the source gives, and the one chosen in its place.
namespace Autodesk.Map.IM.Exchange.AddData.Context
{
    public class CSOverridingContext : ContextBase
    {
        private string overridingCSCode;

        public CSOverridingContext(string spatialContextName, string originalCSCode)
        {
            SpatialContextName = spatialContextName;
            OriginalCSCode = originalCSCode;
        }

        public CSOverridingContext(CSOverridingContext other)
            : this(other.SpatialContextName, other.OriginalCSCode)
        {
            overridingCSCode = other.OverridingCSCode;
        }

        public string SpatialContextName { get; }

        public string OriginalCSCode { get; }

        /// <summary>The coordinate system used in place of the original one; null for none.</summary>
        public string OverridingCSCode
        {
            get { return overridingCSCode; }
            set
            {
                overridingCSCode = value;
                NotifyChange(nameof(OverridingCSCode));
                NotifyChange(nameof(IsOverridingRemovable));
            }
        }

        public bool IsOverridingRemovable => overridingCSCode != null;
    }
}
