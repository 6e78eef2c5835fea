/*
 * Builds the package resources for each drawing. PublishDWG wraps PublishDWGResources, which
 * publishes a feature source, then one layer definition per shown feature class, then a map and a
 * web layout if any layer was made. Every resource's XML is built as text, with values escaped by
 * Element and the version put in by VersionText. Layers and groups that succeed are collected in
 * mTempLayers and mTempGroups. The parameterless-list PublishMap overload reads those lists for
 * the combined map, so it has to run after the drawings are published.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Autodesk.MapGuide.Studio.Site;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
	/// <summary>
	/// The resources the publisher writes into the package: per drawing a feature source, a layer per
	/// shown feature class, a map of those layers and a web layout showing it; and the combined map.
	/// </summary>
	public partial class MapPublisher
	{
		/// <summary>
		/// Publishes one drawing into its own folder below the destination. Its errors go to the log and
		/// the next drawing goes on; a cancel goes up to the caller.
		/// </summary>
		private void PublishDWG(DWGPublishConfiguration config, PublishLog log)
		{
			// The log entry opened here is closed below for a success or a logged error; a cancel
			// leaves it open and skips the 100% report.
			log.StartDWG(config.FileName);
			ReportProgress(0, log);
			try
			{
				// An FDO-only configuration writes nothing for the drawing and records an error.
				if (mConfiguration.IsFdoOnly)
				{
					log.AddError(Resources.PublishConfig_FdoOnly);
				}
				else
				{
					PublishDWGResources(config, log);
				}
			}
			catch (CancelPublishException)
			{
				// Only a cancel escapes, so the caller stops publishing the remaining drawings.
				throw;
			}
			catch (Exception ex)
			{
				// Any other failure is logged, and progress still reaches 100 so the next drawing
				// can start.
				log.AddError(ex);
			}
			log.EndDWG();
			ReportProgress(100, log);
		}

		private void PublishDWGResources(DWGPublishConfiguration config, PublishLog log)
		{
			// The drawing's base name, for example "Roads" from "C:\maps\Roads.dwg", names its
			// folder, feature source, layer group, map and web layout.
			string dwgName = Path.GetFileNameWithoutExtension(config.FileName);
			string folder = ResourcePath.Combine(mConfiguration.DestinationFolder, GetUniqueDWGFolderName(dwgName));
			string featureSourceId = ResourcePath.Combine(folder, GetUniqueFeatureSourceName(dwgName));
			// The id is passed by ref and may be changed while publishing, and the layers below
			// refer to whatever id results. Without a feature source, nothing else is published
			// for the drawing.
			if (!PublishFeatureSource(config, ref featureSourceId, log))
			{
				return;
			}
			// The drawing's progress is 30 after the feature source and 80 after its layers.
			ReportProgress(30, log);

			string groupName = GetUniqueLayerGroupName(dwgName);
			List<LayerInMap> layers = new List<LayerInMap>();
			foreach (SchemaPublishConfiguration schema in config.SchemaConfigurationCollection)
			{
				// A hidden schema skips all of its classes, whatever their own IsShown says.
				if (!schema.IsShown)
					continue;
				foreach (FeatureClassPublishConfiguration featureClass in schema.FeatureClassConfigurationCollection)
				{
					if (!featureClass.IsShown)
						continue;
					string layerName = GetUniqueLayerName(featureClass.Name);
					string layerId = ResourcePath.Combine(folder, layerName);
					// A layer that fails is left out of the map; a created one is listed under its
					// possibly changed id.
					if (PublishLayerDefinition(featureSourceId, schema, featureClass, ref layerId, log))
					{
						// Ids passed between these methods have no type suffix, so it is added
						// here, where the map needs the full resource id.
						layers.Add(new LayerInMap { LayerResourceId = layerId + ".LayerDefinition", LayerName = layerName, GroupName = groupName, Selectable = true, ShowInLegend = true, ExpandInLegend = true, Visible = true, LegendLabel = featureClass.Name });
					}
				}
			}
			ReportProgress(80, log);

			// With no layers there is no map and no web layout, and nothing is added to the
			// combined map.
			if (0 != layers.Count)
			{
				mTempLayers.AddRange(layers);
				mTempGroups.Add(new GroupInMap { GroupName = groupName, Visible = true, ShowInLegend = true, ExpandInLegend = true, LegendLabel = dwgName });
				string mapId = ResourcePath.Combine(folder, dwgName);
				// The per-drawing map gets an empty group list, so its layers carry no Group
				// element; without a coordinate system override, the map gets an empty
				// CoordinateSystem.
				if (PublishMap(dwgName, ref mapId, layers, new List<GroupInMap>(), null == config.CSOverride ? null : config.CSOverride.WKT, log))
				{
					// The web layout is made only when its map was created, and it points at the
					// map's final id.
					PublishWebLayout(folder, mapId, dwgName, log);
				}
			}
		}

		/// <summary>
		/// The drawing's data through the design service provider, with the configuration document that
		/// names and picks what it shows; the drawing file goes along unless copying is turned off.
		/// </summary>
		private unsafe bool PublishFeatureSource(DWGPublishConfiguration config, ref string featureSourceId, PublishLog log)
		{
			log.StartFeatureSource(featureSourceId + ".FeatureSource");
			string fileName = Path.GetFileName(config.FileName);
			// When the file is not copied, the feature source refers to the drawing at its
			// original path.
			bool isFileCopied = !mConfiguration.NoFDOSourceCopy && IsDataFileCopy(config.FileName);
			byte[] mapping = Encoding.UTF8.GetBytes(config.GetMappingXML(true));
			// A copied file is referred to as "%MG_DATA_FILE_PATH%" plus its name, for example
			// "%MG_DATA_FILE_PATH%Roads.dwg". The configuration document is named "config.xml",
			// the same name under which the delegate stores the mapping.
			string content = string.Format("<FeatureSource version=\"{0}\">{1}<Parameter>{2}{3}</Parameter>{4}</FeatureSource>",
				VersionText(GetFeatureSourceVersion()),
				Element("Provider", DesignServiceHelper.FDO_PROVIDER_NAME),
				Element("Name", "File"),
				Element("Value", isFileCopied ? "%MG_DATA_FILE_PATH%" + fileName : config.FileName),
				Element("ConfigurationDocument", "config.xml"));
			// The delegate gets the final id. It adds the resource, then config.xml from the
			// mapping bytes, then the drawing file, which the using block closes after it is
			// added.
			bool isCreated = PublishResource(ref featureSourceId, "FeatureSource", content, delegate (string id, Stream stream)
			{
				string resourceId = id + ".FeatureSource";
				mPackageWriter.AddResource(resourceId, stream, null);
				mPackageWriter.AddResourceData(resourceId, "config.xml", new MemoryStream(mapping));
				if (isFileCopied)
				{
					using (FileStream file = File.OpenRead(config.FileName))
					{
						mPackageWriter.AddResourceData(resourceId, fileName, file);
					}
				}
			}, log);
			log.EndFeatureSource(featureSourceId + ".FeatureSource", isCreated);
			return isCreated;
		}

		/// <summary>
		/// A layer of the feature class's features that pass its filter, with its shown properties.
		/// </summary>
		private unsafe bool PublishLayerDefinition(string featureSourceId, SchemaPublishConfiguration schema, FeatureClassPublishConfiguration featureClass, ref string layerId, PublishLog log)
		{
			log.StartLayer(layerId + ".LayerDefinition");
			StringBuilder content = new StringBuilder();
			content.AppendFormat("<LayerDefinition version=\"{0}\"><VectorLayerDefinition>", VersionText(GetLayerDefinitionVersion()));
			content.Append(Element("ResourceId", featureSourceId + ".FeatureSource"));
			content.Append(Element("FeatureName", schema.Name + ":" + featureClass.Name));
			content.Append(Element("FeatureNameType", "FeatureClass"));
			// The Filter element is written only for a non-empty filter, so an empty one shows
			// every feature.
			if (!string.IsNullOrEmpty(featureClass.Filter))
			{
				content.Append(Element("Filter", featureClass.Filter));
			}
			foreach (PropertyPublishConfiguration property in featureClass.PropertyConfigurationCollection)
			{
				if (property.IsShown)
				{
					// Each shown property is mapped under its own name.
					content.Append("<PropertyMapping>").Append(Element("Name", property.Name)).Append(Element("Value", property.Name)).Append("</PropertyMapping>");
				}
			}
			content.Append("</VectorLayerDefinition></LayerDefinition>");
			bool isCreated = PublishResource(ref layerId, "LayerDefinition", content.ToString(), PublishLayer, log);
			log.EndLayer(layerId + ".LayerDefinition", isCreated);
			return isCreated;
		}

		/// <summary>
		/// The combined map of the layers and groups of every drawing published in this run, in the
		/// coordinate system of the first drawing that overrides one.
		/// </summary>
		private bool PublishMap(string mapName, ref string mapResourceIDWithoutSuffix, PublishLog log)
		{
			// The first drawing in configuration order whose override has a non-empty WKT wins,
			// and later overrides are ignored. With none, wkt stays null.
			string wkt = null;
			foreach (DWGPublishConfiguration config in mConfiguration.DWGConfigurationCollection)
			{
				if (null != config.CSOverride && !string.IsNullOrEmpty(config.CSOverride.WKT))
				{
					wkt = config.CSOverride.WKT;
					break;
				}
			}
			return PublishMap(mapName, ref mapResourceIDWithoutSuffix, mTempLayers, mTempGroups, wkt, log);
		}

		private unsafe bool PublishMap(string mapName, ref string mapResourceIDWithoutSuffix, List<LayerInMap> layers, List<GroupInMap> groups, string wkt, PublishLog log)
		{
			log.StartMap(mapResourceIDWithoutSuffix + ".MapDefinition");
			StringBuilder content = new StringBuilder();
			content.AppendFormat("<MapDefinition version=\"{0}\">", VersionText(GetMapDefinitionVersion()));
			content.Append(Element("Name", mapName)).Append(Element("CoordinateSystem", wkt ?? string.Empty));
			foreach (LayerInMap layer in layers)
			{
				content.Append("<MapLayer>").Append(Element("Name", layer.LayerName)).Append(Element("ResourceId", layer.LayerResourceId))
					.Append(Element("Selectable", XmlUtil.GetString(layer.Selectable))).Append(Element("ShowInLegend", XmlUtil.GetString(layer.ShowInLegend)))
					.Append(Element("LegendLabel", layer.LegendLabel)).Append(Element("ExpandInLegend", XmlUtil.GetString(layer.ExpandInLegend)))
					.Append(Element("Visible", XmlUtil.GetString(layer.Visible)));
				// A layer joins a group only when the map has groups and the layer names one.
				if (0 != groups.Count && null != layer.GroupName)
				{
					content.Append(Element("Group", layer.GroupName));
				}
				content.Append("</MapLayer>");
			}
			foreach (GroupInMap group in groups)
			{
				content.Append("<MapLayerGroup>").Append(Element("Name", group.GroupName)).Append(Element("Visible", XmlUtil.GetString(group.Visible)))
					.Append(Element("ShowInLegend", XmlUtil.GetString(group.ShowInLegend))).Append(Element("ExpandInLegend", XmlUtil.GetString(group.ExpandInLegend)))
					.Append(Element("LegendLabel", group.LegendLabel)).Append(Element("Group", group.ParentGroupName ?? string.Empty)).Append("</MapLayerGroup>");
			}
			content.Append("</MapDefinition>");
			bool isCreated = PublishResource(ref mapResourceIDWithoutSuffix, "MapDefinition", content.ToString(), delegate (string id, Stream stream)
			{
				mPackageWriter.AddResource(id + ".MapDefinition", stream, null);
			}, log);
			log.EndMap(mapResourceIDWithoutSuffix + ".MapDefinition");
			return isCreated;
		}

		/// <summary>
		/// A web layout in the folder that shows the map.
		/// </summary>
		private unsafe void PublishWebLayout(string folder, string mapResourceIDWithoutSuffix, string mapName, PublishLog log)
		{
			string webLayoutId = ResourcePath.Combine(folder, mapName);
			string content = string.Format("<WebLayout version=\"{0}\">{1}<Map>{2}</Map></WebLayout>",
				VersionText(GetWebLayoutVersion()), Element("Title", mapName), Element("ResourceId", mapResourceIDWithoutSuffix + ".MapDefinition"));
			if (PublishResource(ref webLayoutId, "WebLayout", content, delegate (string id, Stream stream)
			{
				mPackageWriter.AddResource(id + ".WebLayout", stream, null);
			}, log))
			{
				// The success entry is logged only when the web layout was created.
				log.AppendSuccessWebLayout(webLayoutId + ".WebLayout");
			}
		}

		/// <summary>
		/// Asks the handlers in turn until one handles or cancels. A handled, not cancelled query gives a
		/// version the caller frees; else null.
		/// </summary>
		private unsafe MdfModel.Version* QueryVersion(EventHandler<MDFVersionQueryingEventArgs> handler)
		{
			MDFVersionQueryingEventArgs args = new MDFVersionQueryingEventArgs();
			if (null != handler)
			{
				// Handlers run in invocation order, and the first one that sets Handled or Cancel
				// stops the rest from being called.
				foreach (EventHandler<MDFVersionQueryingEventArgs> each in handler.GetInvocationList())
				{
					each(this, args);
					if (args.Handled || args.Cancel)
						break;
				}
			}
			// Cancel wins over Handled, so a cancelled query yields null and the version text
			// falls back to "1.0.0".
			if (args.Cancel || !args.Handled)
			{
				return null;
			}
			// The version lives in unmanaged memory. VersionText frees it, so each pointer must be
			// handed to VersionText exactly once.
			MdfModel.Version* version = (MdfModel.Version*)Marshal.AllocHGlobal(sizeof(MdfModel.Version));
			*version = new MdfModel.Version(args.MajorVersion, args.MinorVersion, args.RevisionVersion);
			return version;
		}

		/// <summary>
		/// "Major.Minor.Revision" of the queried version, which is freed, or "1.0.0" when none was given.
		/// </summary>
		private static unsafe string VersionText(MdfModel.Version* version)
		{
			if (null == version)
			{
				return "1.0.0";
			}
			// For example, major 2, minor 4 and revision 0 give "2.4.0".
			string text = string.Format("{0}.{1}.{2}", version->Major, version->Minor, version->Revision);
			Marshal.FreeHGlobal((IntPtr)version);
			return text;
		}

		private static string Element(string name, string value)
		{
			// The value is escaped for XML: A&B is written as A&amp;B, and <, >, and both quote
			// characters are escaped too.
			return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
		}
	}
}
