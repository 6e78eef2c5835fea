// Stand-in for the add-data engine's mark of a source type whose store takes changes written back.
using System;

namespace Autodesk.Map.IM.Exchange.AddData.Framework
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SupportsMergebackAttribute : Attribute
    {
        public static bool DataSourceSupportsMergeback(Type sourceType)
        {
            return sourceType != null && IsDefined(sourceType, typeof(SupportsMergebackAttribute), true);
        }
    }
}
