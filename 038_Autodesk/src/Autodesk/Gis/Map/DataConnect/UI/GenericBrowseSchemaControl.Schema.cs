using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Gis.Map.Platform;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using OSGeo.MapGuide;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	/// <summary>
	/// The schema half of the browse page: the feature source's schemas, classes and geometries as rows, and the
	/// checked classes added to the map as layers. Schema, class and connection reach the virtual hooks as native
	/// handles; here a handle is a GC handle of the managed object.
	/// </summary>
	public partial class GenericBrowseSchemaControl
	{
		/// <summary>Whether the map can draw the source with composite symbols; this map cannot.</summary>
		protected virtual Amap.StylizationMode SupportsCompositeSymbolization => Amap.StylizationMode.Composite_Not_Supported;

		protected static unsafe T FromHandle<T>(void* handle) where T : class
		{
			return handle == null ? null : GCHandle.FromIntPtr((IntPtr)handle).Target as T;
		}

		/// <summary>Adds a row for each geometry property of the class; the first is its default geometry.</summary>
		protected virtual unsafe void AddGeometryItems(SchemaClassTreeViewItem item, FdoClassDefinition* classDef, FdoIConnection* pConnection)
		{
			ClassDefinition classDefinition = FromHandle<ClassDefinition>(classDef);
			if (classDefinition == null)
				return;
			foreach (PropertyDefinition property in classDefinition.Properties)
			{
				if (!(property is GeometricPropertyDefinition) || !IsGeometryVisible(property.Name))
					continue;
				var geometryItem = new SchemaClassTreeViewItem(property.Name, SchemaClassTreeViewItem.ItemType.Geometry)
				{
					Name = property.Name,
					Tag = item.Tag,
					ImageKey = "geometry_node",
					State = SchemaClassTreeViewItem.States.Completed
				};
				_schemaClassTreeView.AddGeometry(item, geometryItem);
				if (string.IsNullOrEmpty(item.DefaultGeometry))
					item.DefaultGeometry = property.Name;
			}
		}

		/// <summary>True for a class that holds raster images.</summary>
		protected unsafe bool IsRasterClass(FdoClassDefinition* classDef)
		{
			ClassDefinition classDefinition = FromHandle<ClassDefinition>(classDef);
			if (classDefinition != null)
			{
				foreach (PropertyDefinition property in classDefinition.Properties)
				{
					if (property is RasterPropertyDefinition)
						return true;
				}
			}
			return false;
		}

		/// <summary>Shows in the coordinate system column the system of each class's spatial context, with its override.</summary>
		protected virtual void RefreshCoordinateSystemsInSchemaListView()
		{
			if (!CoordinateSystemColumnVisible)
				return;
			foreach (ListViewItem item in _schemaClassTreeView.Items)
			{
				if (item.SubItems.Count <= _k_iCoordSystemColIndex || !SchemaClassTreeView.IsClassOrGeometryItem(item as SchemaClassTreeViewItem))
					continue;
				string cs = CoordSysUtils.GetCoordinateSystemWithOverrideForSpatialContext(_plugin.FeatureSourceName, GetSpatialContextInfo(item));
				item.SubItems[_k_iCoordSystemColIndex].Text = string.IsNullOrEmpty(cs) ? _strCsUnknown : cs;
			}
		}

		public virtual unsafe bool IsClassVisible(void* pSchema, string className)
		{
			return true;
		}

		public virtual unsafe bool IsSchemaVisible(void* pSchema)
		{
			return true;
		}

		/// <summary>Reads the schemas of the plugin's connected feature source into the rows.</summary>
		protected unsafe void RefreshSchemaBrowser()
		{
			if (_schemaClassTreeView == null)
				return;
			_schemaClassTreeView.Clear();
			IGWSFeatureSource source = FeatureSource;
			if (source == null || !source.IsConnected)
				return;
			var handles = new List<GCHandle>();
			void* Handle(object target)
			{
				GCHandle handle = GCHandle.Alloc(target);
				handles.Add(handle);
				return GCHandle.ToIntPtr(handle).ToPointer();
			}
			using (var guard = new SchemaBrowserGuard(this))
			{
				try
				{
					using (IConnection connection = source.CreateFdoConnection())
					{
						var describe = (IDescribeSchema)connection.CreateCommand(CommandType.CommandType_DescribeSchema);
						var pConnection = (FdoIConnection*)Handle(connection);
						foreach (FeatureSchema schema in describe.Execute())
						{
							void* pSchema = Handle(schema);
							if (!IsSchemaVisible(pSchema))
								continue;
							SchemaClassTreeViewItem schemaItem = CreateSchemaItem(schema.Name);
							foreach (ClassDefinition classDefinition in schema.Classes)
							{
								if ((FeatureClassesOnly && !(classDefinition is FeatureClass)) || !IsClassVisible(pSchema, classDefinition.Name))
									continue;
								var classItem = new SchemaClassTreeViewItem(classDefinition.Name, SchemaClassTreeViewItem.ItemType.Class)
								{
									Name = classDefinition.Name,
									Tag = schema.Name + ":" + classDefinition.Name,
									ImageKey = "class_used_none",
									State = SchemaClassTreeViewItem.States.Completed
								};
								_schemaClassTreeView.AddFeatureClass(schemaItem, classItem);
								AddSubItems(classItem);
								AddGeometryItems(classItem, (FdoClassDefinition*)Handle(classDefinition), pConnection);
							}
						}
						ExtendSchemaBrowserDynamicColumns((IGWSFeatureSource*)Handle(source));
					}
				}
				catch (Exception ex)
				{
					DataConnectUtils.PushErrorException(ex);
					guard.NofityLoadingError();
				}
				finally
				{
					handles.ForEach(h => h.Free());
				}
			}
			CheckSingleFeatureClass();
			RefreshCoordinateSystemsInSchemaListView();
			RefreshTooltipsInSchemaListView();
			OnAddButtonUpdateState();
		}

		private IGWSFeatureSource FeatureSource
		{
			get
			{
				var document = CoreApplication.DocumentManager.MdiActiveDocument;
				return document == null || _plugin == null ? null : AcMapFeatureSourceManager.GetInstance(document.Database).Find(_plugin.FeatureSourceName);
			}
		}

		/// <summary>
		/// Adds a layer to the map for each checked class: for its checked geometries, else for its default one. The
		/// layer takes the class's name, numbered when a layer has it. With a query, the layers are added the same way
		/// (this map has no query builder). True when a layer was added.
		/// </summary>
		protected bool AddClassesToMapHelper(bool withQuery, bool useCompositeSymbolizations)
		{
			AcMapMap map = AcMapMap.GetCurrentMap();
			if (map == null || _plugin == null || !FeatureSourceHelper.IsConnected(_plugin.FeatureSourceName))
				return false;
			var added = new List<string>();
			foreach (SchemaClassTreeViewItem classItem in _schemaClassTreeView.GetSelectedFeatureClass())
			{
				var geometries = new List<string>();
				if (classItem.Children != null)
				{
					foreach (SchemaClassTreeViewItem geometryItem in classItem.Children)
					{
						if (classItem.IsExpanded && geometryItem.Enabled && geometryItem.ItemCheckBox.CheckState == CheckState.Checked)
							geometries.Add(geometryItem.Name);
					}
				}
				if (geometries.Count == 0)
					geometries.Add(classItem.DefaultGeometry);
				foreach (string geometry in geometries)
				{
					string name = LayerSourceHelper.Names.Contains(classItem.Name)
						? DataConnectUtils.GenerateUniqueName(LayerSourceHelper.Names, classItem.Name) : classItem.Name;
					map.GetLayers().Add(new AcMapLayer(name, new MgResourceIdentifier("Library://" + name + ".LayerDefinition"),
						FeatureSourceHelper.URIForName(_plugin.FeatureSourceName), GetFeatureClassQNameFromListViewItem(classItem))
					{ GeometryPropertyName = geometry });
					addedLayerNameInMap[name] = _plugin.FeatureSourceName;
					added.Add(name);
				}
			}
			foreach (string name in added)
				_plugin.DataConnectUI?.LayerSourceAdded(name);
			return added.Count > 0;
		}

		/// <summary>Moves and sizes the control by the scale.</summary>
		private static void ReCalcLocalAndSize(Control control, double scale)
		{
			control.Location = new Point((int)Math.Round(control.Left * scale), (int)Math.Round(control.Top * scale));
			control.Size = new Size((int)Math.Round(control.Width * scale), (int)Math.Round(control.Height * scale));
		}

		/// <summary>Gives the focus to the window of the handle.</summary>
		private static unsafe void SetFocus(HWND__* hwnd)
		{
			Control.FromHandle((IntPtr)hwnd)?.Focus();
		}

		/// <summary>On idle, brings the Add to Map button up to date with the checked rows.</summary>
		private void OnIdle(object sender, EventArgs e)
		{
			if (m_bAddToMapDirty)
			{
				m_bAddToMapDirty = false;
				addToMapSplitButton.Enabled = _schemaClassTreeView != null && _schemaClassTreeView.IsOneFeatureClassSelected();
			}
			m_beginLoad = false;
		}
	}
}
