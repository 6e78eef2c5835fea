/*
 * A tree node for a schema browser that tags itself as schema, class, geometry or unknown and
 * holds an outside-set loading state and a default geometry name. A collapsed class node overrides
 * child checking: it clears its children and checks only the one named as the default geometry.
 * All other nodes use the base checking.
 */
using System;
using System.Windows.Forms;
namespace Autodesk.Gis.Map.DataConnect.UI
{
	public class SchemaClassTreeViewItem : GenericTreeListViewItem
	{
		public enum ItemType
		{
			Schema,
			Class,
			Geometry,
			Unknown
		}

		public enum States
		{
			Initializing,
			Created,
			Inloading,
			Completed,
			Invalid
		}

		private SchemaClassTreeViewItem.ItemType mType;

		private SchemaClassTreeViewItem.States mState;

		private string mDefaultGeometry;

		public SchemaClassTreeViewItem.ItemType Type
		{
			get
			{
				return this.mType;
			}
		}

		public bool IsFeatureClass
		{
			get
			{
				return this.mType == SchemaClassTreeViewItem.ItemType.Class;
			}
		}

		public bool IsSchema
		{
			get
			{
				return this.mType == SchemaClassTreeViewItem.ItemType.Schema;
			}
		}

		public bool IsGeometry
		{
			get
			{
				return this.mType == SchemaClassTreeViewItem.ItemType.Geometry;
			}
		}

		public SchemaClassTreeViewItem.States State
		{
			get
			{
				return this.mState;
			}
			set
			{
				this.mState = value;
			}
		}

		public string DefaultGeometry
		{
			get
			{
				return this.mDefaultGeometry;
			}
			set
			{
				this.mDefaultGeometry = value;
			}
		}

		public SchemaClassTreeViewItem(string text, SchemaClassTreeViewItem.ItemType type) : base(text)
		{
			this.mType = type;
			// Both constructors start in Initializing, and later states come only through the
			// State setter.
			this.mState = SchemaClassTreeViewItem.States.Initializing;
		}

		public SchemaClassTreeViewItem()
		{
			this.mType = SchemaClassTreeViewItem.ItemType.Unknown;
			this.mState = SchemaClassTreeViewItem.States.Initializing;
		}

		protected override void CheckChildrenItems()
		{
			// Schemas, geometry, unknown items and expanded classes keep the base behaviour.
			if (!this.IsFeatureClass || this.IsExpanded)
			{
				base.CheckChildrenItems();
				return;
			}
			// Keeps the last child whose text matches, so with duplicate names the later one wins.
			// If none match, it stays null and no child is checked.
			SchemaClassTreeViewItem schemaClassTreeViewItem = null;
			for (int i = 0; i < base.Children.Count; i++)
			{
				SchemaClassTreeViewItem schemaClassTreeViewItem2 = (SchemaClassTreeViewItem)base.Children[i];
				// Every enabled child gets cleared, so only the default geometry ends up checked.
				if (schemaClassTreeViewItem2 != null && schemaClassTreeViewItem2.Enabled)
				{
					schemaClassTreeViewItem2.ItemCheckBox.CheckState = CheckState.Unchecked;
				}
				string defaultGeometry = this.DefaultGeometry;
				if (schemaClassTreeViewItem2.Text == defaultGeometry)
				{
					schemaClassTreeViewItem = schemaClassTreeViewItem2;
				}
			}
			if (schemaClassTreeViewItem != null)
			{
				schemaClassTreeViewItem.ItemCheckBox.CheckState = CheckState.Checked;
			}
			// With two or more children, at most one is checked, so the parent shows a partial
			// state. With one child, the parent's box is left untouched.
			if (base.Children.Count > 1)
			{
				base.ItemCheckBox.CheckState = CheckState.Indeterminate;
			}
		}
	}
}
