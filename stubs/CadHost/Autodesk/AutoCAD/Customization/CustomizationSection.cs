// Stand-in for the CAD host's customization file (.cuix): its workspaces, read from and saved to a plain XML file.
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.Customization
{
    /// <summary>
    /// The file holds &lt;Workspace Name ElementID Default&gt; elements, each with
    /// &lt;DockableWindow ClassName Display&gt; children.
    /// </summary>
    public class CustomizationSection
    {
        readonly string fileName;

        /// <summary>The section of the running process: no file behind it, so nothing is saved.</summary>
        public CustomizationSection() { }

        public CustomizationSection(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("Cannot find " + fileName, fileName);
            this.fileName = fileName;
            XDocument document;
            try
            {
                document = XDocument.Load(fileName);
            }
            catch (XmlException ex)
            {
                throw new FileOpenException(fileName, ex);
            }
            foreach (XElement element in document.Root.Elements("Workspace"))
            {
                var workspace = new Workspace((string)element.Attribute("Name"), (string)element.Attribute("ElementID"))
                {
                    DefaultWorkspace = (bool?)element.Attribute("Default") ?? false,
                };
                foreach (XElement window in element.Elements("DockableWindow"))
                    workspace.DockableWindows.Add(new WorkspaceDockableWindow((string)window.Attribute("ClassName"),
                        (YesNoIgnoreToggle)System.Enum.Parse(typeof(YesNoIgnoreToggle), (string)window.Attribute("Display") ?? "No")));
                Workspaces.Add(workspace);
            }
        }

        public WorkspaceCollection Workspaces { get; } = new WorkspaceCollection();

        public bool Save()
        {
            if (fileName == null) return false;
            new XDocument(new XElement("CustomizationSection", Workspaces.Select(w => new XElement("Workspace",
                new XAttribute("Name", w.Name), new XAttribute("ElementID", w.ElementID), new XAttribute("Default", w.DefaultWorkspace),
                w.DockableWindows.Select(d => new XElement("DockableWindow", new XAttribute("ClassName", d.ClassName), new XAttribute("Display", d.Display))))))).Save(fileName);
            return true;
        }
    }
}
