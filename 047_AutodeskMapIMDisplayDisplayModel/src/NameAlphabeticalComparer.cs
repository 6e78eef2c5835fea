/*
 * Orders display-model tree nodes by comparing their NodeName values, placing null nodes after all
 * non-null ones.
 */
using System.Collections.Generic;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	internal class NameAlphabeticalComparer : IComparer<IDisplayModelTreeNode>
	{
		#region IComparer<IDisplayModelTreeNode> Members

		public int Compare(IDisplayModelTreeNode x, IDisplayModelTreeNode y)
		{
			// x <=> y
			if (x == null)
			{
				// A null x against a non-null y returns 1, so nulls sort last; two nulls compare
				// equal.
				if (y != null)
					return 1;
				return 0;
			}
			if (y != null)
				return x.NodeName.CompareTo(y.NodeName);

			return -1;
		}

		#endregion
	}
}
