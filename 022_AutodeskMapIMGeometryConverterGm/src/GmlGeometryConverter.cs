/*
 * Public entry point that converts GML structure objects to geometries and geometries to GML
 * objects. Each direction hands the work to the converter that GmlFactory selects. Reading curves
 * and rings depends on GmlConverterSettings, so SetVersion must run before such conversions.
 */
using System;
using System.Reflection;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    public class GmlGeometryConverter : IConverter
    {
        #region IConverter Members

        public bool CanConvertFrom(object geometry)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public Geometry ConvertFrom(object geometry)
        {
            // The runtime type of the GML object chooses the converter. An unlisted type raises
            // GmlGeometryNotSupportedException, and null raises ArgumentNullException.
            var gmlConverting = GmlFactory.Create( geometry );
            return gmlConverting.ConvertToGeometry( geometry );
        }

        public bool CanConvertFrom(object geometry, Type destinationType)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public Geometry ConvertFrom(object geometry, Type destinationType)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public bool CanConvertTo(Geometry geometry)
        {
		    throw new System.Exception("The method or operation is not implemented.");
        }

        public object ConvertTo(Geometry geometry)
        {
            object gmlGeometry = null;
			if (geometry == null)
			{
				return null;
			} 
			// The empty GML object built in these branches only steers GmlFactory to a converter,
			// which builds and returns a new object; for example, a Polygon selects SurfaceType
			// and so GmlSurfaceConverting. The branches are tested in order and the first match
			// wins, so moving one can change which GML type a geometry becomes.
			if (geometry is Point)
		    {
		        gmlGeometry = new PointType();
		    }
		    else if (geometry is BoundingCube)
		    {
		        gmlGeometry = new EnvelopeType();
		    }
		    else if (geometry is MultiPoint)
		    {
		        gmlGeometry = new MultiPointType();
		    }
		    else if (geometry is MultiLineString)
		    {
		        gmlGeometry = new MultiCurveType();
		    }
		    else if (geometry is MultiPolygon)
		    {
		        gmlGeometry = new MultiSurfaceType();
		    }
		    else if (geometry is Polygon)
		    {
		        gmlGeometry = new SurfaceType();
		    }
		    else if (geometry is LineString)
		    {
		        gmlGeometry = new CurveType();
		    }
		    else
		    {
		        // Any other geometry kind is rejected before the factory is reached.
		        throw new NotImplementedException(
		            $"Conversion from Topobase geometry type {( (object) geometry ).GetType().Name} to GML not implemented.");
		    }
		    IGmlConverting gmlConverting = GmlFactory.Create( gmlGeometry );
		    return gmlConverting.ConvertFromGeometry( geometry );
        }

        public bool CanConvertTo(Geometry geometry, Type destinationType)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public object ConvertTo(Geometry geometry, Type destinationType)
        {
            object gmlGeometry = null;
            if (geometry == null)
            {
                return null;
            }

            // The null geometry check comes first, so a null geometry returns null even when
            // destinationType is also null.
            if (destinationType == null)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }

            // destinationType needs a public parameterless constructor and must be a type
            // GmlFactory handles. For example, typeof(EnvelopeType) selects the envelope
            // converter, which returns null unless the geometry is a BoundingCube.
            ConstructorInfo ctInfo = destinationType.GetConstructor(new Type[] { });
            gmlGeometry = ctInfo.Invoke(null);

            IGmlConverting gmlConverting = GmlFactory.Create(gmlGeometry);
            return gmlConverting.ConvertFromGeometry(geometry);
        }

        public bool CanConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality)
        {
            throw new NotImplementedException();
        }

        public object ConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
