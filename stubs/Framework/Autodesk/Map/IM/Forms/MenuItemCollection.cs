// Stand-in for the framework's list of menu entries.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Forms
{
    public class MenuItemCollection : IEnumerable<MenuItem>
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        /// <summary>Adds the entry with the given text and returns it.</summary>
        public MenuItem Add(MenuItem item, string text)
        {
            item.Text = text;
            items.Add(item);
            return item;
        }

        /// <summary>The named entry, or null when the menu has none of that name.</summary>
        public MenuItem Item(NamedMenuItemType type)
        {
            return items.FirstOrDefault(i => i.Name == type.ToString());
        }

        /// <summary>The names of the entries not to be shown; empty until a filter is set.</summary>
        public ICollection<string> Filter { get; private set; } = new List<string>();

        /// <summary>Sets the names of the entries not to be shown.</summary>
        public void SetFilter(ICollection<string> hiddenNames)
        {
            Filter = new List<string>(hiddenNames ?? new string[0]);
        }

        public IEnumerator<MenuItem> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
