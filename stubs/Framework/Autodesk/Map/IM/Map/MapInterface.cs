// Stand-in for the framework's map interface: what the framework asks of the map (the drawing) it works in; a map connector part implements it.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map.PromptResults;

namespace Autodesk.Map.IM.Map
{
    public abstract class MapInterface
    {
        /// <summary>The optional members an implementation offers.</summary>
        [Flags]
        public enum ImplementedMask
        {
            None = 0,
            SetFocus = 1,
            ConnectedToServer = 2,
            CanStartDrawingEditorInteraction = 4
        }

        /// <summary>What is wrong with the coordinate system set-up; several can hold at once.</summary>
        [Flags]
        public enum InvalidConfig
        {
            None = 0,
            CoordinateSystemMissing = 1,
            GeoProvider = 2
        }

        /// <summary>What a user may pick to choose an area.</summary>
        public enum MapSubjectAreaChooseFilter
        {
            Geometries
        }

        /// <summary>An entity of the map: its geometry, the feature it shows (if any) and, for points, its attributes.</summary>
        public class NativeEntity
        {
            /// <summary>The type of an attribute value, kept as text.</summary>
            public enum NativeDataType
            {
                NativeDataTypeString,
                NativeDataTypeInt64,
                NativeDataTypeDouble
            }

            public enum NativeGeometryType
            {
                Point = 1,
                Line,
                Area
            }

            public NativeEntity(NativeGeometryType geometryType, long entityId, long fid, long featureClassId, ConnectionIdentifier connectionIdentifier,
                Geometry geometry, NativeDataType[] dataTypes, string[] dataColumns, string[] dataValues)
            {
                GeometryType = geometryType;
                Fid = fid;
                FeatureClassId = featureClassId;
                ConnectionIdentifier = connectionIdentifier;
                Geometry = geometry;
            }

            public NativeGeometryType GeometryType { get; }

            /// <summary>-1 when the entity shows no feature.</summary>
            public long Fid { get; }

            public long FeatureClassId { get; }

            public ConnectionIdentifier ConnectionIdentifier { get; }

            public Geometry Geometry { get; }
        }

        public abstract ImplementedMask ImplementedMembers { get; }

        public bool IsImplemented(ImplementedMask member) => (ImplementedMembers & member) == member;

        public abstract void SetFocus();

        public abstract bool ConnectedToServer { get; }

        /// <summary>Whether work for the map may run on another thread.</summary>
        public abstract bool MultithreadingSupport { get; }

        public abstract ICoordinateSystems CoordinateSystems { get; }

        /// <summary>The handle of the connection, -1 when the map does not work with it.</summary>
        public abstract int GetConnectionHandle(TBConnection connection);

        public abstract MapPromptPointResult GetPoint(int connectionHandle, string prompt);

        /// <summary>A rectangle from two corners; null when the user cancels.</summary>
        public abstract Polygon GetRectangle(int connectionHandle, string firstCornerPrompt, string secondCornerPrompt);

        /// <summary>A closed polygon; null when the user cancels.</summary>
        public abstract Polygon GetPolygon(int connectionHandle, string prompt);

        /// <summary>The entities the user picks, their geometry in the given system (the map's when null).</summary>
        public abstract NativeEntity[] GetNativeEntities(ICoordinateSystem coordinateSystem, MapSubjectAreaChooseFilter filter, bool onlyOne);

        /// <summary>Lets the user work in the drawing while the form is open, until disposed.</summary>
        public abstract IDisposable StartDrawingEditorInteraction(System.Windows.Forms.Form form);

        /// <summary>A message for each error named in <paramref name="errors"/>.</summary>
        public static Dictionary<InvalidConfig, string> LocalizeCsConfigurationErrors(InvalidConfig errors)
        {
            var messages = new Dictionary<InvalidConfig, string>();
            if ((errors & InvalidConfig.CoordinateSystemMissing) != 0)
                messages.Add(InvalidConfig.CoordinateSystemMissing, "The drawing has no coordinate system.");
            if ((errors & InvalidConfig.GeoProvider) != 0)
                messages.Add(InvalidConfig.GeoProvider, "The coordinate systems cannot be converted into each other.");
            return messages;
        }
    }
}
