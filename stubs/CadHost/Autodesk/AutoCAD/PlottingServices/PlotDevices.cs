// Stand-in for the CAD host's plot device configurations: the devices, their media and style tables, read from CadHost.plotters.xml beside the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.PlottingServices
{
    internal sealed class PlotDevices
    {
        internal sealed class Medium
        {
            public string Name;
            public string LocalName;
            public double Width;
            public double Height;
            public PlotPaperUnit Unit;
            public double[] Margins;

            /// <summary>The width and height in millimetres (pixels count as millimetres).</summary>
            public double WidthMm => Unit == PlotPaperUnit.Inches ? Width * 25.4 : Width;

            public double HeightMm => Unit == PlotPaperUnit.Inches ? Height * 25.4 : Height;
        }

        internal sealed class Device
        {
            public string Name;
            public PlotToFileCapability PlotToFile;
            public string Extension;
            public List<Medium> Media = new List<Medium>();
        }

        private static PlotDevices instance;

        public List<Device> Devices { get; } = new List<Device>();

        public List<string> StyleSheets { get; } = new List<string>();

        /// <summary>The devices, read from the file when first asked for.</summary>
        public static PlotDevices Instance
        {
            get
            {
                if (instance == null)
                    instance = Read(Path.Combine(Path.GetDirectoryName(new Uri(typeof(PlotDevices).Assembly.CodeBase).LocalPath), "CadHost.plotters.xml"));
                return instance;
            }
        }

        public Device Find(string name) => Devices.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

        private static PlotDevices Read(string fileName)
        {
            var devices = new PlotDevices();
            if (!File.Exists(fileName))
                return devices;
            XElement root = XDocument.Load(fileName).Root;
            devices.StyleSheets.AddRange(((string)root.Attribute("StyleSheets") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (XElement device in root.Elements("Device"))
            {
                var d = new Device
                {
                    Name = (string)device.Attribute("Name"),
                    PlotToFile = Capability((string)device.Attribute("PlotToFile")),
                    Extension = (string)device.Attribute("Extension") ?? string.Empty
                };
                foreach (XElement medium in device.Elements("Media"))
                {
                    d.Media.Add(new Medium
                    {
                        Name = (string)medium.Attribute("Name"),
                        LocalName = (string)medium.Attribute("Local") ?? (string)medium.Attribute("Name"),
                        Width = double.Parse((string)medium.Attribute("Width"), CultureInfo.InvariantCulture),
                        Height = double.Parse((string)medium.Attribute("Height"), CultureInfo.InvariantCulture),
                        Unit = (PlotPaperUnit)Enum.Parse(typeof(PlotPaperUnit), (string)medium.Attribute("Unit")),
                        Margins = ((string)medium.Attribute("Margins") ?? "0 0 0 0").Split(' ').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()
                    });
                }
                devices.Devices.Add(d);
            }
            return devices;
        }

        private static PlotToFileCapability Capability(string value)
        {
            switch (value)
            {
                case "Must": return PlotToFileCapability.MustPlotToFile;
                case "Allowed": return PlotToFileCapability.PlotToFileAllowed;
                default: return PlotToFileCapability.NoPlotToFile;
            }
        }
    }
}
