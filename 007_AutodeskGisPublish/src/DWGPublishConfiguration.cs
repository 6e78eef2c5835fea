/*
 * Holds one drawing's publishing settings and moves them between three forms. SerializeTo writes
 * them as XML, and the XmlElement constructor reads them back. LoadDefaultConfiguration describes
 * the live data connection into schema, class and property settings. GetMappingXML builds a
 * SchemaMapping document for that connection. A configuration is made either from a drawing file
 * that must exist or, through CreateForCurrentDWG, for the active drawing, in which case
 * ConnectionString passes an empty file name. ApplyFrom and IsEquivalent match schemas by original
 * name.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using Autodesk.Gis.Publish.Res;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.Gis.Publish
{
    /// <summary>
    /// Publishing settings for one drawing: its file, the coordinate system override, the
    /// external-reference flag and the settings of the schemas its feature data shows.
    /// </summary>
    public class DWGPublishConfiguration : PublishConfigurationItem
    {
        /// <summary>
        /// Highest format version this reader accepts.
        /// </summary>
        private static int VERSION = 1;
        /// <summary>
        /// File name and connection choice are fixed at construction, while every other setting can
        /// change afterward.
        /// </summary>
        private readonly string mFileName;
        private readonly bool mUseCurrentConnection;
        private bool mIsExternalReference;
        private bool mIsFDOContained;
        private CSOverrideConfiguration mCSOverride;
        /// <summary>
        /// Starts empty. It is filled by LoadDefaultConfiguration or the XML constructor, or
        /// replaced through the setter.
        /// </summary>
        private ObservableCollection<SchemaPublishConfiguration> mSchemaConfigurationCollection = new ObservableCollection<SchemaPublishConfiguration>();

        /// <summary>
        /// Settings for a drawing file, which must exist; its schemas come with LoadDefaultConfiguration.
        /// </summary>
        public DWGPublishConfiguration(string fileName)
            : this(fileName, false)
        {
            // The check runs after the private constructor has stored the fields, so a missing
            // file throws before the object is handed out.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName, fileName);
            }
        }

        /// <summary>
        /// Does no file check, which lets CreateForCurrentDWG build a configuration from the active
        /// document's name.
        /// </summary>
        private DWGPublishConfiguration(string fileName, bool useCurrentConnection)
        {
            this.mFileName = fileName;
            this.mUseCurrentConnection = useCurrentConnection;
        }

        /// <summary>
        /// Reads the settings SerializeTo wrote; a drawing file that is gone throws FileNotFoundException.
        /// </summary>
        internal DWGPublishConfiguration(XmlElement element)
        {
            string text = element.GetAttribute("Version");
            // A missing Version attribute passes. A version read as 2 against VERSION 1 throws
            // FormatException, while 0 or 1 are accepted.
            if (!string.IsNullOrEmpty(text) && XmlUtil.GetInt(text) > VERSION)
            {
                throw new FormatException(string.Format(Resources.PublishItem_BigVersion, XmlUtil.GetInt(text), VERSION));
            }
            this.mFileName = element.GetAttribute("FileName");
            text = element.GetAttribute("UseCurrentConnection");
            // A missing attribute means false. The two flags below follow the same rule.
            this.mUseCurrentConnection = !string.IsNullOrEmpty(text) && XmlUtil.GetBoolean(text);
            // A current-connection configuration needs no file on disk, because its data is
            // reached through the current drawing.
            if (!this.mUseCurrentConnection && !File.Exists(this.mFileName))
            {
                throw new FileNotFoundException(this.mFileName, this.mFileName);
            }
            text = element.GetAttribute("IsExternalReference");
            this.mIsExternalReference = !string.IsNullOrEmpty(text) && XmlUtil.GetBoolean(text);
            text = element.GetAttribute("IsFDOContained");
            this.mIsFDOContained = !string.IsNullOrEmpty(text) && XmlUtil.GetBoolean(text);
            // Children other than CSOverride and SchemaConfiguration are skipped. A second
            // CSOverride replaces the first, while each SchemaConfiguration is appended in
            // document order.
            foreach (XmlElement child in element.ChildNodes)
            {
                if (child.Name == "CSOverride")
                {
                    this.mCSOverride = new CSOverrideConfiguration(child);
                }
                else if (child.Name == "SchemaConfiguration")
                {
                    this.mSchemaConfigurationCollection.Add(new SchemaPublishConfiguration(child));
                }
            }
        }

        /// <summary>
        /// Settings for the drawing open in the host, whose data is read through the current connection.
        /// </summary>
        public static DWGPublishConfiguration CreateForCurrentDWG()
        {
            // The configuration is marked for the current connection, so the active document's
            // name need not be a file on disk.
            return new DWGPublishConfiguration(AcadApplication.DocumentManager.MdiActiveDocument.Name, true);
        }

        public string FileName
        {
            get { return this.mFileName; }
        }

        public bool UseCurrentConnection
        {
            get { return this.mUseCurrentConnection; }
        }

        public bool IsExternalReference
        {
            get { return this.mIsExternalReference; }
            set
            {
                // Raises the notification only on an actual change, so assigning the same value
                // stays silent.
                if (this.mIsExternalReference != value)
                {
                    this.mIsExternalReference = value;
                    this.InvokePropertyChanged("IsExternalReference");
                }
            }
        }

        /// <summary>
        /// Whether the drawing holds feature data of its own, whose coordinate system is not overridden.
        /// </summary>
        public bool IsFDOContained
        {
            get { return this.mIsFDOContained; }
            set
            {
                if (this.mIsFDOContained != value)
                {
                    this.mIsFDOContained = value;
                    this.InvokePropertyChanged("IsFDOContained");
                }
            }
        }

        public CSOverrideConfiguration CSOverride
        {
            get { return this.mCSOverride; }
            set
            {
                // Compares references, not contents: a different object with the same settings
                // still raises the notification.
                if (!object.ReferenceEquals(this.mCSOverride, value))
                {
                    this.mCSOverride = value;
                    this.InvokePropertyChanged("CSOverride");
                }
            }
        }

        public ObservableCollection<SchemaPublishConfiguration> SchemaConfigurationCollection
        {
            get { return this.mSchemaConfigurationCollection; }
            set
            {
                // Unlike the other setters, this one raises the notification on every assignment,
                // even of the same collection.
                this.mSchemaConfigurationCollection = value;
                this.InvokePropertyChanged("SchemaConfigurationCollection");
            }
        }

        /// <summary>
        /// The connection string of the drawing's data; an empty file stands for the current drawing.
        /// </summary>
        internal string ConnectionString
        {
            get { return DesignServiceHelper.GetConnectionString(this.mUseCurrentConnection ? string.Empty : this.mFileName); }
        }

        /// <summary>
        /// Replaces the schema settings by the schemas, feature classes and properties the drawing's data
        /// shows, each shown under its own name; identity properties are marked.
        /// </summary>
        public void LoadDefaultConfiguration()
        {
            // The new settings are built into a separate collection and assigned only at the end.
            // An exception while opening or describing therefore leaves the previous settings in
            // place.
            ObservableCollection<SchemaPublishConfiguration> collection = new ObservableCollection<SchemaPublishConfiguration>();
            // The using blocks dispose the connection and the describe command even when
            // describing fails.
            using (IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(DesignServiceHelper.FDO_PROVIDER_DLL_NAME))
            {
                connection.ConnectionString = this.ConnectionString;
                connection.Open();
                using (IDescribeSchema describe = (IDescribeSchema)connection.CreateCommand(CommandType.CommandType_DescribeSchema))
                {
                    foreach (FeatureSchema schema in describe.Execute())
                    {
                        // Every schema, class and property starts shown.
                        SchemaPublishConfiguration schemaConfig = new SchemaPublishConfiguration(schema.Name) { IsShown = true };
                        foreach (ClassDefinition classDefinition in schema.Classes)
                        {
                            FeatureClassPublishConfiguration classConfig = new FeatureClassPublishConfiguration(classDefinition.Name, schemaConfig) { IsShown = true };
                            foreach (PropertyDefinition property in classDefinition.Properties)
                            {
                                // A property that is not a DataPropertyDefinition becomes null
                                // through 'as', so it is looked up in the identity list as null.
                                bool isID = classDefinition.IdentityProperties.Contains(property as DataPropertyDefinition);
                                PropertyPublishConfiguration propertyConfig = new PropertyPublishConfiguration(property.Name, isID) { IsShown = true };
                                // The property gets its parent link here, while the class receives
                                // its schema through its constructor.
                                propertyConfig.ParentFeatureClass = classConfig;
                                classConfig.PropertyConfigurationCollection.Add(propertyConfig);
                            }
                            schemaConfig.FeatureClassConfigurationCollection.Add(classConfig);
                        }
                        collection.Add(schemaConfig);
                    }
                }
            }
            // Assigning through the property raises one change notification for the whole
            // replacement.
            this.SchemaConfigurationCollection = collection;
        }

        /// <summary>
        /// Takes the settings of each schema of the same original name in the template.
        /// </summary>
        public void ApplySchemaConfigurationCollection(Collection<SchemaPublishConfiguration> applyTemplate)
        {
            foreach (SchemaPublishConfiguration schema in this.mSchemaConfigurationCollection)
            {
                // Schemas with no template of the same original name keep their settings. Template
                // schemas with no match here are ignored.
                SchemaPublishConfiguration template = FeatureClassPublishConfiguration.Find(applyTemplate, schema.OriginalName);
                if (null != template)
                {
                    schema.ApplySchemaConfiguration(template);
                }
            }
        }

        /// <summary>
        /// Copies flags and settings but not FileName or UseCurrentConnection, which are readonly.
        /// </summary>
        public void ApplyFrom(DWGPublishConfiguration config)
        {
            this.IsExternalReference = config.IsExternalReference;
            this.IsFDOContained = config.IsFDOContained;
            if (null == config.CSOverride)
            {
                this.CSOverride = null;
            }
            else
            {
                // The override is copied into a new object, so the two configurations never share
                // it.
                CSOverrideConfiguration csOverride = new CSOverrideConfiguration();
                csOverride.ApplyFrom(config.CSOverride);
                this.CSOverride = csOverride;
            }
            // Schemas are merged by original name rather than replaced, so this configuration
            // keeps its own schema list.
            this.ApplySchemaConfigurationCollection(config.SchemaConfigurationCollection);
        }

        /// <summary>
        /// Compares file, flags, coordinate system override and schemas (matched by original name).
        /// </summary>
        public bool IsEquivalent(DWGPublishConfiguration config)
        {
            // Cheap checks come first: null, file name (culture-invariant and case-sensitive),
            // flags and schema count.
            if (null == config
                || !string.Equals(this.mFileName, config.mFileName, StringComparison.InvariantCulture)
                || this.mUseCurrentConnection != config.mUseCurrentConnection
                || this.mIsExternalReference != config.mIsExternalReference
                || this.mIsFDOContained != config.mIsFDOContained
                || this.mSchemaConfigurationCollection.Count != config.mSchemaConfigurationCollection.Count)
            {
                return false;
            }
            // Two null overrides count as equal, and one null against one set counts as different.
            // Otherwise the override's own comparison decides.
            if (null == this.mCSOverride ? null != config.mCSOverride : !this.mCSOverride.IsEquivalent(config.mCSOverride))
            {
                return false;
            }
            // Schema order does not matter, because each schema here is looked up by original name
            // in the other list.
            foreach (SchemaPublishConfiguration schema in this.mSchemaConfigurationCollection)
            {
                if (!schema.IsEquivalent(FeatureClassPublishConfiguration.Find(config.mSchemaConfigurationCollection, schema.OriginalName)))
                {
                    return false;
                }
            }
            return true;
        }

        public void SerializeTo(XmlElement element)
        {
            // Writes the current VERSION so a reader can refuse a newer format. Every flag is
            // written, so reading back never depends on defaults.
            element.SetAttribute("Version", XmlUtil.GetString(VERSION));
            element.SetAttribute("FileName", this.mFileName);
            element.SetAttribute("UseCurrentConnection", XmlUtil.GetString(this.mUseCurrentConnection));
            element.SetAttribute("IsExternalReference", XmlUtil.GetString(this.mIsExternalReference));
            element.SetAttribute("IsFDOContained", XmlUtil.GetString(this.mIsFDOContained));
            // The override element is left out when there is none, and the reader then leaves the
            // override null.
            if (null != this.mCSOverride)
            {
                XmlElement csElement = element.OwnerDocument.CreateElement("CSOverride");
                this.mCSOverride.SerializeTo(csElement);
                element.AppendChild(csElement);
            }
            // Schema elements follow collection order, which is the order the reader appends them
            // back.
            foreach (SchemaPublishConfiguration schema in this.mSchemaConfigurationCollection)
            {
                XmlElement schemaElement = element.OwnerDocument.CreateElement("SchemaConfiguration");
                schema.SerializeTo(schemaElement);
                element.AppendChild(schemaElement);
            }
        }

        /// <summary>
        /// The configuration document of the drawing's data connection: each schema, feature class and
        /// property under its original Name and its NewName; with shownOnly, the items not shown are left out.
        /// </summary>
        public string GetMappingXML(bool shownOnly)
        {
            XmlDocument document = new XmlDocument();
            // The root SchemaMapping holds Schema elements, each holding Class elements that hold
            // Property elements.
            XmlElement root = document.CreateElement("SchemaMapping");
            document.AppendChild(root);
            foreach (SchemaPublishConfiguration schema in this.mSchemaConfigurationCollection)
            {
                // A hidden schema is left out with all its classes and properties, even shown
                // ones. A hidden class is handled the same way below.
                if (shownOnly && !schema.IsShown)
                    continue;
                XmlElement schemaElement = AppendMapping(root, "Schema", schema);
                foreach (FeatureClassPublishConfiguration featureClass in schema.FeatureClassConfigurationCollection)
                {
                    if (shownOnly && !featureClass.IsShown)
                        continue;
                    XmlElement classElement = AppendMapping(schemaElement, "Class", featureClass);
                    foreach (PropertyPublishConfiguration property in featureClass.PropertyConfigurationCollection)
                    {
                        if (!shownOnly || property.IsShown)
                            AppendMapping(classElement, "Property", property);
                    }
                }
            }
            // Returned without an XML declaration, since none was added to the document.
            return document.OuterXml;
        }

        /// <summary>
        /// Returns the new element so children can be nested under it. For example, a class renamed
        /// from Parcels to Lots gives Class with Name Parcels and NewName Lots.
        /// </summary>
        private static XmlElement AppendMapping(XmlElement parent, string name, PublishReconfigurableItem item)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.SetAttribute("Name", item.OriginalName);
            element.SetAttribute("NewName", item.Name);
            parent.AppendChild(element);
            return element;
        }
    }
}
