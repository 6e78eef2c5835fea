using System;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.GeometryConverter.API;

namespace Autodesk.Map.IM.GeometryConverter.AutoCAD
{
	/// <summary>
	/// AutoCAD to Map3DIM geometry converter 
	/// </summary>
	public partial class Converter :  IConverter

	{
		private AcadGeometryConverter converter;
	
		/// <summary>
		/// Constructor
		/// </summary>
		public Converter()
		{
			converter = new AcadGeometryConverter();
		}
		
		/// <summary>
		/// Indicates if a conversion is supported
		/// </summary>
		public virtual bool CanConvertFrom( Object geometry, Type destionationType )
		{
			// Support is tested by running the full conversion and disposing the result, so this
			// costs as much as ConvertFrom.
			Graphic.Geometry result = ConvertFrom( geometry, destionationType );
			using( result as IDisposable )
			{
				return result != null;
			}
		}

        /// <summary>
        /// Determines if the geometry conversion to the specified type is supported.
        /// </summary>
        /// <param name="geometry">The geometry to convert.</param>
        /// <returns>True if supported, false otherwise.</returns>
        public virtual bool CanConvertFrom(object geometry)
        {
            Graphic.Geometry result = ConvertFrom(geometry);
            using (result as IDisposable)
            {
                return result != null;
            }
        }

		/// <summary>
		/// Converts an AutoCAD entity to a Map3DIM geometry
		/// </summary>
		public virtual Graphic.Geometry ConvertFrom( Object geometry, Type destionationType )
		{
			// The plain conversion is returned when its runtime type equals destionationType
			// exactly, or when anything other than Polygon is requested. Only a Polygon request
			// rebuilds from the source entity.
			if( null == geometry )
			{
				throw new ArgumentNullException( "geometry" );
			}
			if( null == destionationType )
			{
				throw new ArgumentNullException( "destinationType" );
			}
			// 2D or 3D
			Graphic.Geometry result = ConvertFrom( geometry );


			// is the converted geometry instance of the demanded type?
			if( null != result && result.GetType() == destionationType )
				return result;
			// Gaan we een topobase polygoon maken?
			if( typeof( Graphic.Polygon ) != destionationType )
				return result;

			// The first result is disposed here because a new polygon is built directly from the
			// entity. The entity type must match Polyline or Polyline3d exactly, and anything else
			// gives null.
			using( result as IDisposable )
			{
				// Kijk OF het geometrie type (AcDbPolyline) is
				// Dan kunnen we gebruik maken van het bulge principe
				if( geometry.GetType() == typeof( Polyline ) )
				{
					return converter.CreateTopobasePolygon( geometry as Polyline );
				}
				// maar polyline3D heeft geen bulge ondersteuning
				if( geometry.GetType() == typeof( Polyline3d ) )
				{
					return converter.CreateTopobasePolygon( geometry as Polyline3d );
				}
				return null;
			}
		}

        /// <summary>
        /// Converts an AutoCAD entity to a Map3DIM geometry
        /// </summary>
        /// <param name="geometry">The AutoCAD MapIM_geomety (=derived from DbObject)</param>
        /// <returns></returns>
        public virtual Graphic.Geometry ConvertFrom( Object geometry)
        {
            if (null == geometry)
            {
                throw new ArgumentNullException("geometry");
            }

            // 2D or 3D
            Graphic.Geometry result = null;
            // Anything that is not a DBObject yields null rather than an exception.
            DBObject dataobj = geometry as DBObject;
            if (null != dataobj)
            {
                result = converter.ConvertTopobaseGeometry(dataobj);
            }

            return result;
        }

		/// <summary>
		/// Indicates if a conversion is supported
		/// </summary>
		public virtual bool CanConvertTo( Graphic.Geometry geometry, Type destinationType, Dimensionality dimensionality )
		{
			// we only support 2D at this moment...
			if( dimensionality == Dimensionality.Two_Dim )
			{
				// Only two-dimensional conversion is supported, and other dimensionalities report
				// false.
				return CanConvertTo( geometry, destinationType );
			}
			return false;
		}

		/// <summary>
		/// Converts a MapIM geometry object to an AutoCAD entity
		/// </summary>
		public virtual Boolean CanConvertTo( Autodesk.Map.IM.Graphic.Geometry geometry, Type destinationType )
		{
			Object result = ConvertTo( geometry, destinationType );
			using( result as IDisposable )
			{
				return result != null;
			}
		}

        /// <summary>
        /// Converts a MapIM geometry object to an AutoCAD entity
        /// </summary>
        /// <param name="geometry">The geometry that has to be checked</param>
        public virtual Boolean CanConvertTo(Autodesk.Map.IM.Graphic.Geometry geometry)
        {
            Object result = ConvertTo(geometry);
            using (result as IDisposable)
            {
                return result != null;
            }
        }

		/// <summary>
		/// Converts a MapIM geometry object to an AutoCAD entity
		/// </summary>
		public virtual Object ConvertTo( Autodesk.Map.IM.Graphic.Geometry geometry, Type destinationType, Dimensionality dimensionality )
		{
			// we only support 2D at this moment...
			if( dimensionality == Dimensionality.Two_Dim )
			{
				// Other dimensionalities yield null.
				return ConvertTo( geometry, destinationType );
			}
			return null;

		}

		/// <summary>
		/// Converts a MapIM geometry object to an AutoCAD entity of the demanded type
		/// </summary>
		public virtual Object ConvertTo( Autodesk.Map.IM.Graphic.Geometry geometry, Type destinationType )
		{
			if( null == geometry )
			{
				throw new ArgumentNullException( "geometry" );
			}
			if( null == destinationType )
			{
				throw new ArgumentNullException( "destinationType" );
			}
			// A polygon with its holes as hatched loops
			if( typeof( MPolygon ) == destinationType )
			{
				Graphic.Polygon polygon = geometry as Graphic.Polygon;
				if( null == polygon )
					return null;
				MPolygon mPolygon = new MPolygon();
				converter.Convert( mPolygon, polygon );
				return mPolygon;
			}
			// 3D without arcs
			if( typeof( Polyline3d ) == destinationType )
			{
				Graphic.LineString lineString = geometry as Graphic.LineString;
				return null == lineString ? null : converter.ConvertToPolyline3d( lineString );
			}
			// else the plain conversion, when the demanded type accepts it
			Object result = ConvertTo( geometry );
			if( null != result && !destinationType.IsInstanceOfType( result ) )
			{
				( (IDisposable) result ).Dispose();
				return null;
			}
			return result;
		}

        /// <summary>
        /// Converts a MapIM geometry object to an AutoCAD entity
        /// </summary>
        public virtual Object ConvertTo(Autodesk.Map.IM.Graphic.Geometry geometry)
        {
            if (null == geometry)
            {
                throw new ArgumentNullException("geometry");
            }
            // Polygon is assignable to LineString, so polygons also arrive here and become closed
            // Polylines, not MPolygons. Other geometries give null.
            if (typeof (Autodesk.Map.IM.Graphic.LineString).IsAssignableFrom(geometry.GetType()))
            {
                Autodesk.Map.IM.Graphic.LineString ls = (Autodesk.Map.IM.Graphic.LineString) geometry;
                return converter.Convert(ls);
            }
            return null;
        }
	}
}
