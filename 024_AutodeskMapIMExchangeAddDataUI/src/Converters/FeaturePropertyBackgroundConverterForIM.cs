/*
 * Does the same row-index lookup as FeaturePropertyBackgroundConverter for the inherited
 * background converter, but sorts by source description first and name second, so the index
 * matches a list ordered that way.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Reflection;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(FeaturePropertyMapping), typeof(Brush))]
    class FeaturePropertyBackgroundConverterForIM : AlternateBackgroundConverter
    {
        protected override int GetItemIndex(object value)
        {
            var item = value as FeaturePropertyMapping;
            if (item == null)
            {
                return -1;
            }

            var parent = item.Parent;
            // A null Source sorts as an empty string on both keys, which places it ahead of named
            // sources.
            var filtered = parent.Properties.OrderBy(i => i.Source != null ? i.Source.Description : string.Empty).ThenBy(i => i.Source != null ? i.Source.Name : string.Empty).ToList();
            return filtered.IndexOf(item);
        }
    }
}
