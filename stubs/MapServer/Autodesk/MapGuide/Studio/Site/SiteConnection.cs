// Stand-in for the map server site connection: the site's URL and feature providers, and the resources of the packages applied to it, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Autodesk.MapGuide.Studio.Site
{
    public class SiteConnection
    {
        public SiteConnection(string siteUrl)
        {
            SiteUrl = siteUrl;
        }

        public string SiteUrl { get; }

        /// <summary>The names of the feature providers the site serves.</summary>
        public IList<string> FeatureProviders { get; } = new List<string>();

        /// <summary>The content of each resource on the site, by resource id.</summary>
        public IDictionary<string, byte[]> Resources { get; } = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);

        /// <summary>The data files of the resources, by resource id and data name ("id/name").</summary>
        public IDictionary<string, byte[]> ResourceData { get; } = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);

        public ResourceInfo NewResourceInfo(string resourceId)
        {
            return new ResourceInfo(resourceId, Resources.ContainsKey(resourceId));
        }

        /// <summary>Reads a package written by PackageWriter and sets each of its resources and data files on the site.</summary>
        public void ApplyPackage(Stream package)
        {
            using (var archive = new ZipArchive(package, ZipArchiveMode.Read, true))
            {
                var manifest = new XmlDocument();
                using (Stream stream = archive.GetEntry(PackageWriter.ManifestName).Open())
                    manifest.Load(stream);
                foreach (XmlElement operation in manifest.DocumentElement.ChildNodes)
                {
                    byte[] content;
                    using (var stream = archive.GetEntry(operation.GetAttribute("Content")).Open())
                    using (var memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        content = memory.ToArray();
                    }
                    string id = operation.GetAttribute("ResourceId");
                    if (operation.Name == "SetResource")
                        Resources[id] = content;
                    else
                        ResourceData[id + "/" + operation.GetAttribute("DataName")] = content;
                }
            }
        }
    }
}
