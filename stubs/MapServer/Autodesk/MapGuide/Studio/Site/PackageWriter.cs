// Stand-in for the map server's package writer: a zip file of resources and resource data with a manifest of the operations that set them.
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Autodesk.MapGuide.Studio.Site
{
    public class PackageWriter
    {
        internal const string ManifestName = "Manifest.xml";

        private readonly ZipArchive archive;
        private readonly XmlDocument manifest = new XmlDocument();

        public PackageWriter(string fileName, string description)
        {
            archive = new ZipArchive(new FileStream(fileName, FileMode.Create), ZipArchiveMode.Create);
            manifest.AppendChild(manifest.CreateElement("Package")).Attributes.Append(manifest.CreateAttribute("Description")).Value = description;
        }

        /// <summary>Adds a layer definition; the header, when given, is kept beside its content.</summary>
        public void AddLayer(string layerIdWithoutSuffix, Stream content, Stream header)
        {
            AddResource(layerIdWithoutSuffix + ".LayerDefinition", content, header);
        }

        public void AddResource(string resourceId, Stream content, Stream header)
        {
            Add("SetResource", resourceId, null, content);
            if (header != null)
                AddResourceData(resourceId, "ResourceHeader", header);
        }

        public void AddResourceData(string resourceId, string dataName, Stream data)
        {
            Add("SetResourceData", resourceId, dataName, data);
        }

        public void Close()
        {
            using (Stream stream = archive.CreateEntry(ManifestName).Open())
                manifest.Save(stream);
            archive.Dispose();
        }

        private void Add(string operationName, string resourceId, string dataName, Stream content)
        {
            string entryName = Convert.ToString(manifest.DocumentElement.ChildNodes.Count);
            using (Stream stream = archive.CreateEntry(entryName).Open())
                content.CopyTo(stream);
            XmlElement operation = manifest.CreateElement(operationName);
            operation.SetAttribute("ResourceId", resourceId);
            if (dataName != null)
                operation.SetAttribute("DataName", dataName);
            operation.SetAttribute("Content", entryName);
            manifest.DocumentElement.AppendChild(operation);
        }
    }
}
