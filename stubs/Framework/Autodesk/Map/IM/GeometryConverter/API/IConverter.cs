// Stand-in for the framework's geometry converter contract: framework geometry from and to another model.
using System;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.API
{
    public interface IConverter
    {
        bool CanConvertFrom(object geometry);

        bool CanConvertFrom(object geometry, Type destinationType);

        Geometry ConvertFrom(object geometry);

        Geometry ConvertFrom(object geometry, Type destinationType);

        bool CanConvertTo(Geometry geometry);

        bool CanConvertTo(Geometry geometry, Type destinationType);

        bool CanConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality);

        object ConvertTo(Geometry geometry);

        object ConvertTo(Geometry geometry, Type destinationType);

        object ConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality);
    }
}
