/*
 * Reads schema facts from an FDO connection for the metadata generator. Each public method turns
 * the pointer back into an IConnection through GCHandle and runs a fresh DescribeSchema or Select
 * command. It reduces the result to one of these: a schema-to-classes map, OR-combined geometry
 * flags, a feature count, or an entity description. Classes are found by exact schema and class
 * name, and a missing one raises ArgumentException.
 */
namespace Autodesk.Map.Catalog.Resource.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Autodesk.Map.Metadata;
    using OSGeo.FDO.Commands;
    using OSGeo.FDO.Commands.Feature;
    using OSGeo.FDO.Commands.Schema;
    using OSGeo.FDO.Connections;
    using OSGeo.FDO.Schema;

    /// <summary>
    /// Reads the facts of an FDO connection that the metadata generator records. The connection
    /// pointer is a GCHandle of the IConnection object.
    /// </summary>
    public static class FdoUtil
    {
        /// <summary>
        /// Maps each schema name to the names of its feature classes.
        /// </summary>
        public static Dictionary<string, List<string>> GetStructure(IntPtr conn)
        {
            Dictionary<string, List<string>> structure = new Dictionary<string, List<string>>();
            // Each call describes the schema again; nothing is cached between calls.
            foreach (FeatureSchema schema in DescribeSchema(conn))
            {
                List<string> classes = new List<string>();
                foreach (ClassDefinition classDef in schema.Classes)
                {
                    // Classes other than FeatureClass are left out of the list.
                    if (classDef is FeatureClass)
                    {
                        classes.Add(classDef.Name);
                    }
                }
                // A schema with no feature classes still gets an entry with an empty list; a
                // repeated schema name keeps the last one's list.
                structure[schema.Name] = classes;
            }
            return structure;
        }

        /// <summary>
        /// Geometry type flags of every class of the connection, combined.
        /// </summary>
        public static int GetGeometryType(IntPtr conn)
        {
            int geometryTypes = 0;
            foreach (FeatureSchema schema in DescribeSchema(conn))
            {
                foreach (ClassDefinition classDef in schema.Classes)
                {
                    // Every class counts here, feature class or not, but only geometric properties
                    // add flags.
                    geometryTypes |= GetGeometryType(classDef);
                }
            }
            return geometryTypes;
        }

        /// <summary>
        /// Geometry type flags of one class.
        /// </summary>
        public static int GetGeometryType(IntPtr conn, string schemaName, string featureClassName)
        {
            // Throws ArgumentException when the class is not found.
            return GetGeometryType(FindClass(conn, schemaName, featureClassName));
        }

        /// <summary>
        /// Number of features of one class.
        /// </summary>
        public static int GetFeatureClassRowCount(IntPtr conn, string schemaName, string featureClassName)
        {
            using (ISelect select = (ISelect)ToConnection(conn).CreateCommand(CommandType.CommandType_Select))
            {
                // The class is named as schema:class, for example Roads:Centerline.
                select.SetFeatureClassName(schemaName + ":" + featureClassName);
                IFeatureReader reader = select.Execute();
                int count = 0;
                // The count comes from reading every row with no filter, so its cost grows with
                // the size of the class.
                while (reader.ReadNext())
                {
                    count++;
                }
                reader.Close();
                return count;
            }
        }

        /// <summary>
        /// Entity description of one class: its name and definition, one attribute per property.
        /// </summary>
        public static detailedType GetEntityFromFeatureClass(IntPtr conn, string schemaName, string featureClassName)
        {
            ClassDefinition classDef = FindClass(conn, schemaName, featureClassName);
            detailedType detailed = new detailedType();
            detailed.enttyp = new enttypType();
            detailed.enttyp.enttypl = classDef.Name;
            detailed.enttyp.enttypd = classDef.Description;
            // One attribute per property, in collection order, geometric ones included; a class
            // without properties gives an empty array.
            detailed.attr = new attrType[classDef.Properties.Count];
            for (int i = 0; i < classDef.Properties.Count; i++)
            {
                detailed.attr[i] = new attrType();
                detailed.attr[i].attrlabl = classDef.Properties[i].Name;
                detailed.attr[i].attrdef = classDef.Properties[i].Description;
            }
            return detailed;
        }

        private static int GetGeometryType(ClassDefinition classDef)
        {
            int geometryTypes = 0;
            foreach (PropertyDefinition property in classDef.Properties)
            {
                GeometricPropertyDefinition geometry = property as GeometricPropertyDefinition;
                if (geometry != null)
                {
                    // Flags from several geometric properties are OR-ed, so a bit set by any of
                    // them is set in the result.
                    geometryTypes |= geometry.GeometryTypes;
                }
            }
            return geometryTypes;
        }

        private static IConnection ToConnection(IntPtr conn)
        {
            // The pointer must come from GCHandle.ToIntPtr on a handle that is still allocated and
            // whose target is an IConnection; otherwise FromIntPtr or the cast throws.
            return (IConnection)GCHandle.FromIntPtr(conn).Target;
        }

        private static FeatureSchemaCollection DescribeSchema(IntPtr conn)
        {
            using (IDescribeSchema describe = (IDescribeSchema)ToConnection(conn).CreateCommand(CommandType.CommandType_DescribeSchema))
            {
                return describe.Execute();
            }
        }

        private static ClassDefinition FindClass(IntPtr conn, string schemaName, string featureClassName)
        {
            // The first class matching both names is returned; the names are compared
            // case-sensitively.
            foreach (FeatureSchema schema in DescribeSchema(conn))
            {
                if (schema.Name == schemaName)
                {
                    foreach (ClassDefinition classDef in schema.Classes)
                    {
                        if (classDef.Name == featureClassName)
                        {
                            return classDef;
                        }
                    }
                }
            }
            throw new ArgumentException("No class " + schemaName + ":" + featureClassName + " in the connection.");
        }
    }
}
