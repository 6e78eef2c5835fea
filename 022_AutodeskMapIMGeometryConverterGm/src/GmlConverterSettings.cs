/*
 * Holds process-wide GML settings: the GML version with its matching namespace, and the tolerance
 * used when cleaning converted lines. The first SetVersion call creates the one shared instance
 * with a default tolerance; later calls only change the version. Instance throws until SetVersion
 * has run, so every conversion path that reads these settings depends on that call coming first.
 */
using System;
using Autodesk.Map.IM.PlaneGeometry;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    public class GmlConverterSettings
    {
        private const string GML_300_NAMESPACE = "http://www.opengis.net/gml";
        private const string GML_320_NAMESPACE = "http://www.opengis.net/gml/3.2";

        private static GmlConverterSettings instance;
        private GmlVersion gmlVersion;
        private Tolerance tolerance;

        /// <summary>
        /// Unknown is refused here. Any other value without a namespace mapping is refused by the
        /// GmlVersion setter.
        /// </summary>
        public static void SetVersion(GmlVersion version)
        {
            if (version == GmlVersion.Unknown)
            {
                throw new ArgumentException("You cannot set the Unknown GML version.", "version");
            }
            if (instance == null)
            {
                // If the setter rejects the version, the constructor throws and instance stays
                // null.
                instance = new GmlConverterSettings(version, Tolerance.CreateFromSDOTolerance(0.0005));
            }
            else
            {
                // An existing instance keeps its tolerance, including one set through the
                // Tolerance property.
                instance.GmlVersion = version;
            }
        }

        public static GmlConverterSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new InvalidOperationException(
                        "The GML version must be set before the first Instance call!");
                }
                return instance;
            }
        }

        private GmlConverterSettings(GmlVersion gmlVersion, Tolerance tolerance)
        {
            GmlVersion = gmlVersion;
            this.tolerance = tolerance;
        }

        public GmlVersion GmlVersion
        {
            get
            {
                return gmlVersion;
            }
            private set
            {
                // The throw for an unsupported value happens before either field is assigned, so
                // both stay unchanged and GmlNamespace always matches GmlVersion.
                switch ( value )
                {
                    case GmlVersion.Gml300:
                        GmlNamespace = GML_300_NAMESPACE;
                        break;
                    case GmlVersion.Gml320:
                        GmlNamespace = GML_320_NAMESPACE;
                        break;
                    default:
                        throw new NotSupportedException( "GML Version not supported: " + Enum.GetName( typeof (GmlVersion), value ) );
                }
                gmlVersion = value;
            }
        }

        [NotNull]
        public string GmlNamespace { get; private set; }

        [NotNull]
        public Tolerance Tolerance
        {
            get { return tolerance; }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException(nameof(value), "Tolerance may not be set null");
                }
                tolerance = value;
            }
        }
    }
}
