// Stand-in for the map platform's editing service: digitizes a point, line string or polygon on the command line into a geometry property, with events around it.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform.Utils;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapEditingService
    {
        private static readonly AcMapEditingService instance = new AcMapEditingService();

        public enum MapActionTypes
        {
            Point,
            Curve,
            LineString = Curve,
            Polygon,
        }

        public enum DigitizeReturnCodes
        {
            OK,
            Success = OK,
            Cancelled,
            Error,
            NoActiveMap,
            Invalid,
        }

        public static AcMapEditingService GetInstance() => instance;

        /// <summary>Raised before the first vertex is read.</summary>
        public event EventHandler<AcMapEditingEventArgs> FeatureToBeDigitized;

        /// <summary>Raised when a geometry has been read into the properties.</summary>
        public event EventHandler<AcMapEditingEventArgs> FeatureDigitized;

        public event EventHandler<AcMapEditingEventArgs> FeatureDigitizeCanceled;

        /// <summary>Raised after each vertex read.</summary>
        public event EventHandler<AcMapEditingEventArgs> FeatureDigitizeUpdated;

        /// <summary>Reads one point; the geometry goes into <paramref name="properties"/>. Returns a <see cref="DigitizeReturnCodes"/>.</summary>
        public int AcquirePoint(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 1, c => new MgPoint(c[0]));
        }

        /// <summary>Reads vertices until an empty answer, at least two.</summary>
        public int AcquireLineString(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 2, c => new MgLineString(c));
        }

        /// <summary>Reads vertices until an empty answer, at least three; the ring is closed.</summary>
        public int AcquirePolygon(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 3, c => new MgPolygon(c));
        }

        private int Acquire(AcMapLayer layer, MgPropertyCollection properties, string lead, int minimum, System.Func<List<MgCoordinate>, MgGeometry> create)
        {
            Editor editor = Util.AcadEditor;
            if (editor == null)
                return (int)DigitizeReturnCodes.NoActiveMap;
            var args = new AcMapEditingEventArgs(layer, properties);
            FeatureToBeDigitized?.Invoke(this, args);
            var coordinates = new List<MgCoordinate>();
            while (minimum > 1 || coordinates.Count == 0)
            {
                PromptPointResult result = editor.GetPoint(new PromptPointOptions(lead) { AllowNone = coordinates.Count >= minimum });
                if (result.Status == PromptStatus.None)
                    break;
                if (result.Status != PromptStatus.OK)
                {
                    FeatureDigitizeCanceled?.Invoke(this, args);
                    return (int)DigitizeReturnCodes.Cancelled;
                }
                coordinates.Add(new MgCoordinate(result.Value.X, result.Value.Y));
                FeatureDigitizeUpdated?.Invoke(this, args);
            }
            string name = layer == null ? "Geometry" : layer.GetFeatureGeometryName();
            using (var writer = new MgAgfReaderWriter())
                properties.Add(new MgGeometryProperty(name, writer.Write(create(coordinates))));
            FeatureDigitized?.Invoke(this, args);
            return (int)DigitizeReturnCodes.OK;
        }
    }
}
