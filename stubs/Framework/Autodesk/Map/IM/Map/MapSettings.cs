// Stand-in for the framework's settings of the map side (viewport dialog, spatial filter): read from and written to an application's settings store.
using System;
using Autodesk.Map.IM.Settings;

namespace Autodesk.Map.IM.Map
{
    public class MapSettings
    {
        private const string Thema = "Map";

        public MapSettings(Database settings)
        {
            UseSdoRelate = settings.ReadInt32(Thema, "UseSdoRelate", Dependency.DesktopUser, 0) != 0;
            UseGlobalSpatialMask = settings.ReadInt32(Thema, "UseGlobalSpatialMask", Dependency.DesktopUser, 0) != 0;
            GlobalSpatialMask = (SpatialMaskBits)settings.ReadInt32(Thema, "GlobalSpatialMask", Dependency.DesktopUser, (int)SpatialMaskBits.AnyInteract);
            SpatialOperations = settings.ReadString(Thema, "SpatialOperations", Dependency.DesktopUser);
            Guid lastSelected;
            LastSelectedViewport = Guid.TryParse(settings.ReadString(Thema, "LastSelectedViewport", Dependency.DesktopUser), out lastSelected) ? lastSelected : Guid.Empty;
            IgnoreCultureInViewportDialog = settings.ReadInt32(Thema, "IgnoreCultureInViewportDialog", Dependency.DesktopUser, 0) != 0;
            AllowGroupingInViewportDialog = settings.ReadInt32(Thema, "AllowGroupingInViewportDialog", Dependency.DesktopUser, 0) != 0;
            ShowGroupingInViewportDialog = settings.ReadInt32(Thema, "ShowGroupingInViewportDialog", Dependency.DesktopUser, 0) != 0;
            ViewportDecimalDigitsCount = settings.ReadInt32(Thema, "ViewportDecimalDigitsCount", Dependency.DesktopUser, 3);
            ViewportDefaultWidth = settings.ReadDouble(Thema, "ViewportDefaultWidth", Dependency.DesktopUser, 100);
            ViewportDefaultHeight = settings.ReadDouble(Thema, "ViewportDefaultHeight", Dependency.DesktopUser, 100);
            ViewportZoomingRatio = settings.ReadDouble(Thema, "ViewportZoomingRatio", Dependency.DesktopUser, 50);
        }

        public bool UseSdoRelate { get; set; }

        public bool UseGlobalSpatialMask { get; set; }

        public SpatialMaskBits GlobalSpatialMask { get; set; }

        /// <summary>The name of the spatial operation of the filter; null for none chosen.</summary>
        public string SpatialOperations { get; set; }

        public Guid LastSelectedViewport { get; set; }

        public bool IgnoreCultureInViewportDialog { get; set; }

        public bool AllowGroupingInViewportDialog { get; set; }

        public bool ShowGroupingInViewportDialog { get; set; }

        public int ViewportDecimalDigitsCount { get; set; }

        public double ViewportDefaultWidth { get; set; }

        public double ViewportDefaultHeight { get; set; }

        /// <summary>The share (percent) of a viewport that a picked extent fills; 0 keeps a picked polygon's outline.</summary>
        public double ViewportZoomingRatio { get; set; }

        /// <summary>Writes every setting; <paramref name="forUser"/> stores them for the desktop's user, else as the standard.</summary>
        public void Write(Database settings, bool forUser)
        {
            Dependency dependency = forUser ? Dependency.DesktopUser : Dependency.FallbackStandard;
            settings.Write(Thema, "UseSdoRelate", dependency, UseSdoRelate ? 1 : 0);
            settings.Write(Thema, "UseGlobalSpatialMask", dependency, UseGlobalSpatialMask ? 1 : 0);
            settings.Write(Thema, "GlobalSpatialMask", dependency, (int)GlobalSpatialMask);
            settings.Write(Thema, "SpatialOperations", dependency, SpatialOperations);
            settings.Write(Thema, "LastSelectedViewport", dependency, LastSelectedViewport.ToString());
            settings.Write(Thema, "IgnoreCultureInViewportDialog", dependency, IgnoreCultureInViewportDialog ? 1 : 0);
            settings.Write(Thema, "AllowGroupingInViewportDialog", dependency, AllowGroupingInViewportDialog ? 1 : 0);
            settings.Write(Thema, "ShowGroupingInViewportDialog", dependency, ShowGroupingInViewportDialog ? 1 : 0);
            settings.Write(Thema, "ViewportDecimalDigitsCount", dependency, ViewportDecimalDigitsCount);
            settings.Write(Thema, "ViewportDefaultWidth", dependency, ViewportDefaultWidth);
            settings.Write(Thema, "ViewportDefaultHeight", dependency, ViewportDefaultHeight);
            settings.Write(Thema, "ViewportZoomingRatio", dependency, ViewportZoomingRatio);
        }
    }
}
