/*
 * Gives the inherited background converter the row position of a FeaturePropertyMapping: its index
 * within its parent's Properties after they are sorted by source name and then by source
 * description.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Reflection;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [ValueConversion(typeof(FeaturePropertyMapping), typeof(Brush))]
    [Obfuscation(Exclude = true)]
    class FeaturePropertyBackgroundConverter : AlternateBackgroundConverter
    {
        protected override int GetItemIndex(object value)
        {
            var item = value as FeaturePropertyMapping;
            if (item == null)
            {
                return -1;
            }

            var parent = item.Parent;

            // Mappings with no Source sort as empty strings, so they come first. A non-mapping
            // value gives -1, and so does an item that is not found in the sorted list.
            var filtered = parent.Properties.OrderBy(i => i.Source != null ? i.Source.Name : string.Empty).ThenBy(i => i.Source != null ? i.Source.Description : string.Empty).ToList();
            return filtered.IndexOf(item);
        }
    }
}
