// Stand-in for the framework's map place holder of a plot: its capture values kept as set; a changed capture is announced by the library.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotMap : IPlotMap
    {
        private readonly PlotBase parent;
        private Polygon plotCapture;
        private Point worldCapture;

        internal PlotMap(PlotBase parent, long drawIndex)
        {
            this.parent = parent;
            DrawIndex = drawIndex;
            Feature = parent.Library.NewFeature("PLT_PLOT_MAP");
        }

        public Feature Feature { get; }

        public IPlotConnection Connection => parent.Connection;

        public IPlotBase Parent => parent;

        public long DrawIndex { get; }

        public Polygon PlotCapture
        {
            get { return plotCapture; }
            set { plotCapture = value; parent.Library.OnPlotMapCaptureUpdated(this); }
        }

        public Point WorldCapture
        {
            get { return worldCapture; }
            set { worldCapture = value; parent.Library.OnPlotMapCaptureUpdated(this); }
        }

        public double Orientation { get; set; }

        public Scale PlotMapScale { get; set; }

        public IPlotDisplayModelInfo DisplayModel { get; set; }

        public bool IsMainMap() => false;

        public bool IsCaptureDefined(CaptureDefinitions definitions)
        {
            return (!Has(definitions, CaptureDefinitions.PlotCapture) || plotCapture != null)
                && (!Has(definitions, CaptureDefinitions.WorldCapture) || worldCapture != null)
                && (!Has(definitions, CaptureDefinitions.Scale) || PlotMapScale != null)
                && !Has(definitions, CaptureDefinitions.Filter)
                && (!Has(definitions, CaptureDefinitions.DisplayModelMapMask) || (DisplayModel != null && !string.IsNullOrEmpty(DisplayModel.DisplayModel)));
        }

        internal void CopyFrom(PlotMap other)
        {
            plotCapture = other.plotCapture;
            worldCapture = other.worldCapture;
            Orientation = other.Orientation;
            PlotMapScale = other.PlotMapScale;
            DisplayModel = other.DisplayModel;
        }

        private static bool Has(CaptureDefinitions definitions, CaptureDefinitions flag) => (definitions & flag) == flag;
    }
}
