/*
 * Mouse event arguments that also carry the tree-list item the click concerns, alongside button,
 * click count, position and wheel delta.
 */
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	public class ItemClickEventArgs : MouseEventArgs
	{
		private GenericTreeListViewItem mItem;

		public ItemClickEventArgs(GenericTreeListViewItem item, MouseButtons button, int clicks, int x, int y, int delta)
			: base(button, clicks, x, y, delta)
		{
			// Stored as given, with no null check.
			mItem = item;
		}

        public GenericTreeListViewItem Item
		{
			get
			{
				return mItem;
			}
		}
	}
}
