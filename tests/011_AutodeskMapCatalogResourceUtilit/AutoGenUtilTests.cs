/*
 * Tests the static helpers that build metadata records from a file, a provider connection or a
 * coordinate system record. File helpers are checked for extension lookups, culture-formatted
 * sizes and UNC links. Connection helpers receive an in-memory connection packed into an IntPtr
 * through a GCHandle. That connection answers every CreateCommand with itself, so describe-schema
 * returns its schemas and select yields a reader that counts down the rows stored for the last
 * class named. Projection tests fill an unmanaged CSUtil record at its field offsets and pass it
 * to a private method through reflection; that method frees the record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Autodesk.Map.Catalog.Resource.Utility;
using Autodesk.Map.Metadata;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using Xunit;

namespace Tests.CatalogResourceUtility
{
    public class AutoGenUtilTests
    {
        [Fact]
        public void FileFactsFollowTheExtension()
        {
            // Extension matching ignores case: ATL, WAV and TIF resolve just as their lowercase
            // forms do.
            Assert.Equal("atlas", AutoGenUtil.GetPresentationFormFromFile("a.ATL"));
            Assert.Equal("audio", AutoGenUtil.GetPresentationFormFromFile("a.mp3"));
            Assert.Equal("audio", AutoGenUtil.GetPresentationFormFromFile("a.WAV"));
            Assert.Equal("video", AutoGenUtil.GetPresentationFormFromFile("a.avi"));
            Assert.Equal("map", AutoGenUtil.GetPresentationFormFromFile("a.dwg"));
            Assert.Equal("raster digital data", AutoGenUtil.GetPresentationFormFromFile("a.tif"));
            Assert.Equal("vector digital data", AutoGenUtil.GetPresentationFormFromFile("a.shp"));
            // A name with no extension gives an empty form.
            Assert.Equal("", AutoGenUtil.GetPresentationFormFromFile("a"));

            Assert.Equal("DGN", AutoGenUtil.GetFormatNameFromFile("a.dgn"));
            Assert.Equal("CDF", AutoGenUtil.GetFormatNameFromFile("a.cdf"));
            Assert.Equal("TIFF", AutoGenUtil.GetFormatNameFromFile("a.TIF"));
            // An extension the lookup does not know, such as .xyz, falls back to "SDTS".
            Assert.Equal("SDTS", AutoGenUtil.GetFormatNameFromFile("a.xyz"));

            // The core library's file is used because it surely exists on disk and carries version
            // information.
            string mscorlib = typeof(object).Assembly.Location;
            Assert.False(string.IsNullOrEmpty(AutoGenUtil.GetFileEdition(mscorlib)));
            Assert.Contains("(Build ", AutoGenUtil.GetNativeEnvironment());
            Assert.Equal(Environment.UserName, AutoGenUtil.GetCurrentSystemUser());
        }

        [Fact]
        public void FileSizeIsInMegabytesOfTheCurrentCulture()
        {
            string path = Path.GetTempFileName();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // 2,500,000 bytes are reported as "2.5", so a megabyte here is 1,000,000 bytes;
                // 1,048,576-byte megabytes would give about 2.38.
                File.WriteAllBytes(path, new byte[2500000]);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal("2.5", AutoGenUtil.GetFileSize(path));
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // The same size under de-DE uses the comma separator, so the helper formats with
                // the current culture.
                Assert.Equal("2,5", AutoGenUtil.GetFileSize(path));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                // Runs in finally so a failed assertion still restores the culture and removes the
                // temporary file.
                File.Delete(path);
            }
        }

        [Fact]
        public void OnlineLinkIsTheUncPath()
        {
            // A path that is already UNC is returned unchanged.
            Assert.Equal(@"\\server\share\a.dwg", AutoGenUtil.GetOnlineLinkFromFile(@"\\server\share\a.dwg"));
            // A local drive path becomes the drive's administrative share on this machine:
            // C:\data\a.dwg becomes \\machine\C$\data\a.dwg.
            Assert.Equal(@"\\" + Environment.MachineName + @"\C$\data\a.dwg", AutoGenUtil.GetOnlineLinkFromFile(@"C:\data\a.dwg"));
            // A relative path cannot be mapped and gives an empty link.
            Assert.Equal("", AutoGenUtil.GetOnlineLinkFromFile("a.dwg"));
        }

        [Fact]
        public void ConnectionFactsListEachFeatureClass()
        {
            MemoryConnection connection = new MemoryConnection();
            FeatureSchema schema = new FeatureSchema("Water", "");
            schema.Classes.Add(NewClass("Wells", 1, "Well sites"));
            schema.Classes.Add(NewClass("Pipes", 2, "Pipe runs"));
            connection.Schemas.Add(schema);
            // Row counts are keyed "schema:class", matching the name the select command is given.
            connection.Rows["Water:Wells"] = 3;
            connection.Rows["Water:Pipes"] = 2;
            // The helpers take a native-style pointer. The GCHandle keeps the connection alive and
            // reachable from that pointer until it is freed in finally.
            GCHandle handle = GCHandle.Alloc(connection);
            try
            {
                IntPtr conn = GCHandle.ToIntPtr(handle);
                spdoinfoType all = AutoGenUtil.GetSpatialDataOrganizationFromVectorConnection(conn);
                Assert.Equal("Point", all.direct);
                object[] terms = ((ptvctinfType)all.Item).Items;
                // One term per class, in schema order: the Wells class (geometry types 1) is
                // expected as "Entity Point" with its 3 rows, and Pipes (2) as "String" with 2.
                Assert.Equal(new[] { "Entity Point:3", "String:2" }, Array.ConvertAll(terms, t => ((sdtstermType)t).sdtstype + ":" + ((sdtstermType)t).ptvctcnt));

                spdoinfoType pipes = AutoGenUtil.GetSpatialDataOrganizationFromVectorFeatureClass(conn, "Water", "Pipes");
                // For the whole connection the direct type was "Point", but for the Pipes class
                // alone it is "Vector".
                Assert.Equal("Vector", pipes.direct);
                sdtstermType term = (sdtstermType)((ptvctinfType)pipes.Item).Items[0];
                Assert.Equal("String", term.sdtstype);
                Assert.Equal("2", term.ptvctcnt);

                eainfoType entities = AutoGenUtil.GetEntityFromConnection(conn);
                // One detailed entity per class; each carries the class name, its description, and
                // its properties as attributes.
                Assert.Equal(2, entities.Items.Length);
                detailedType wells = (detailedType)entities.Items[0];
                Assert.Equal("Wells", wells.enttyp.enttypl);
                Assert.Equal("Well sites", wells.enttyp.enttypd);
                Assert.Equal("Geometry", wells.attr[0].attrlabl);
                detailedType single = (detailedType)AutoGenUtil.GetEntityFromFeatureClass(conn, "Water", "Pipes").Items[0];
                Assert.Equal("Pipes", single.enttyp.enttypl);
            }
            finally
            {
                handle.Free();
            }
        }

        [Fact]
        public void NonSpatialAttributesNameTheResourceAndStandard()
        {
            var resource = new Autodesk.Map.Catalog.Resource.Resource { DisplayName = "Parcels" };
            Dictionary<string, object> attributes = AutoGenUtil.GetNonSpatialResourceAttributes(resource);
            Assert.Equal("Parcels", attributes["title"]);
            Assert.Equal(AutoGenUtil.GetNativeEnvironment(), attributes["native"]);
            // The metadata date is parsed back and must be within a minute of now, so it is
            // stamped when the call is made.
            Assert.True(DateTime.Now - DateTime.Parse((string)attributes["metd"]) < TimeSpan.FromMinutes(1));
            Assert.Equal("FGDC-STD-001-1998", attributes["metstdv"]);
        }

        [Fact]
        public void ProjectedSystemsKeepTheirScaleFactorAndCentralMeridian()
        {
            var mercator = (mercatorType)Projection(49);
            Assert.Equal(ItemChoiceType.sfctrmer, mercator.ItemElementName);
            // The expected result keeps the 0.9996 scale factor tagged as sfctrmer.
            Assert.Equal(0.9996, mercator.Item);

            var conic = (equiconType)Projection(12);
            Assert.Equal(new[] { 33.0, 45.0 }, conic.stdparll);
            // The standard parallels come from the first two Parameters slots, and the central
            // meridian from OriginLongitude.
            Assert.Equal(-96.0, conic.longcm);
        }

        /// <summary>The projection parameters of a coordinate system record of the given type, as the metadata holds them.</summary>
        private static object Projection(int type)
        {
            // CSUtil is looked up by bare name in the helper's own assembly, since the test cannot
            // name the type directly.
            Type record = typeof(AutoGenUtil).Assembly.GetType("CSUtil");
            // Allocates the record's marshaled size and zeroes it, because AllocHGlobal does not
            // clear the memory; every field left unwritten is zero.
            int size = Marshal.SizeOf(record);
            IntPtr cs = Marshal.AllocHGlobal(size);
            Marshal.Copy(new byte[size], 0, cs, size);
            Marshal.WriteInt32(cs, (int)Marshal.OffsetOf(record, "ProjectionCode"), type);
            // Doubles are written through their 64-bit bit pattern, as Marshal has no direct
            // double writer.
            Marshal.WriteInt64(cs, (int)Marshal.OffsetOf(record, "ScaleFactor"), BitConverter.DoubleToInt64Bits(0.9996));
            Marshal.WriteInt64(cs, (int)Marshal.OffsetOf(record, "OriginLongitude"), BitConverter.DoubleToInt64Bits(-96.0));
            int parameters = (int)Marshal.OffsetOf(record, "Parameters");
            Marshal.WriteInt64(cs, parameters, BitConverter.DoubleToInt64Bits(33.0));
            // The second parameter sits one double, 8 bytes, after the first.
            Marshal.WriteInt64(cs, parameters + 8, BitConverter.DoubleToInt64Bits(45.0));
            // The method frees the record.
            var horizsys = (horizsysType)typeof(AutoGenUtil).GetMethod("GetHorizontalCS", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { cs });
            // Unwraps planar, then map projection, to the projection-specific item the caller
            // casts.
            return ((mapprojType)((planarType)horizsys.Items[0]).Item).Item;
        }

        private static FeatureClass NewClass(string name, int geometryTypes, string description)
        {
            FeatureClass featureClass = new FeatureClass(name, description);
            // The geometry types value is stored as given; the tests read its meaning only through
            // the terms the helper returns.
            featureClass.Properties.Add(new GeometricPropertyDefinition("Geometry", "") { GeometryTypes = geometryTypes });
            return featureClass;
        }

        /// <summary>A provider connection that holds its schemas and row counts in memory.</summary>
        private sealed class MemoryConnection : IConnection, IDescribeSchema, ISelect
        {
            public readonly FeatureSchemaCollection Schemas = new FeatureSchemaCollection();
            public readonly Dictionary<string, int> Rows = new Dictionary<string, int>();
            /// <summary>
            /// Set by SetFeatureClassName and read by select to look up the row count.
            /// </summary>
            private string className;

            /// <summary>
            /// Every command type returns this same object, so it serves as connection,
            /// describe-schema command and select command at once.
            /// </summary>
            public ICommand CreateCommand(CommandType commandType) { return this; }

            FeatureSchemaCollection IDescribeSchema.Execute() { return Schemas; }

            public OSGeo.FDO.Common.StringCollection ClassNames { get; set; }

            public string SchemaName { get; set; }

            public void SetFeatureClassName(string value) { className = value; }

            public OSGeo.FDO.Expression.IdentifierCollection PropertyNames { get; } = new OSGeo.FDO.Expression.IdentifierCollection();

            public OSGeo.FDO.Filter.Filter Filter { get; set; }

            public void SetFilter(string value) { }

            public void Prepare() { }

            /// <summary>
            /// Throws KeyNotFoundException for a class with no entry in Rows, so each class the
            /// helpers select must be given a count.
            /// </summary>
            IFeatureReader ISelect.Execute() { return new Reader { Left = Rows[className] }; }

            public IConnectionInfo ConnectionInfo { get { return null; } }

            public OSGeo.FDO.Connections.Capabilities.ICommandCapabilities CommandCapabilities { get { return null; } }

            public OSGeo.FDO.Connections.Capabilities.IExpressionCapabilities ExpressionCapabilities { get { return null; } }

            public OSGeo.FDO.Connections.Capabilities.IFilterCapabilities FilterCapabilities { get { return null; } }

            public OSGeo.FDO.Connections.Capabilities.ISchemaCapabilities SchemaCapabilities { get { return null; } }

            public string ConnectionString { get; set; }

            public OSGeo.FDO.Common.Io.IoStream Configuration { set { } }

            /// <summary>
            /// Always reports the connection as open, so Open only returns that state.
            /// </summary>
            public ConnectionState ConnectionState { get { return ConnectionState.ConnectionState_Open; } }

            public ConnectionState Open() { return ConnectionState; }

            public void Close() { }

            public void Dispose() { }
        }

        private sealed class Reader : IFeatureReader
        {
            /// <summary>
            /// Rows still to be returned. ReadNext decrements it after comparing, so a Left of 3
            /// gives true three times and then false.
            /// </summary>
            public int Left;

            public bool ReadNext() { return Left-- > 0; }

            public void Close() { }

            public void Dispose() { }

            /// <summary>
            /// Every field getter throws, so a helper can use this reader only to count rows.
            /// </summary>
            public ClassDefinition GetClassDefinition() { throw new NotSupportedException(); }

            public bool IsNull(string name) { throw new NotSupportedException(); }

            public byte[] GetLOB(string name) { throw new NotSupportedException(); }

            public bool GetBoolean(string name) { throw new NotSupportedException(); }

            public byte GetByte(string name) { throw new NotSupportedException(); }

            public DateTime GetDateTime(string name) { throw new NotSupportedException(); }

            public double GetDouble(string name) { throw new NotSupportedException(); }

            public short GetInt16(string name) { throw new NotSupportedException(); }

            public int GetInt32(string name) { throw new NotSupportedException(); }

            public long GetInt64(string name) { throw new NotSupportedException(); }

            public float GetSingle(string name) { throw new NotSupportedException(); }

            public string GetString(string name) { throw new NotSupportedException(); }
        }
    }
}
