namespace Autodesk.Map.IM.Plot.Api
{
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.Map.IM.Collections;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Templates;
    using Autodesk.Map.IM.Exception;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Autodesk.Map.IM.Map;
    using Autodesk.Map.IM.Display.DisplayModelManagement;

    /// <summary>
    /// This class represent one of the paper sizes of a plotter. Usually one PltPaper instance is
    /// created per supported paper size. Instances for a given plotter are accessable via
    /// <see cref="PltPlotter.Papers">PltPlotter.Papers</see>.
    /// </summary>
    /// <remarks>
    /// This class is used like that:
    /// <list type="bullet">
    ///  <item><description>first get a plotter via <see cref="PltPlotterManager.GetPlotter">PltPlotterManager.GetPlotter</see>, <see cref="PltPlotterManager.GetPlotter">PltPlotterManager.GetPlotter</see>.
    ///        or <see cref="PltPlotterManager.GetPlotter">PltPlotterManager.GetPlotter</see>.</description></item>
    ///  <item><description>Then you can select a paper size via <see cref="PltPlotter.GetPaper">PltPlotter.GetPaper</see>,</description></item>
    /// </list> 
    /// </remarks>
    public partial class PltPaper : IEquatable<PltPaper>, IDisposable
    {
        /// <see cref="PaperName">PaperName</see>
        private string paperName;

        /// <see cref="LocalPapername">LocalPapername</see>
        private string localPapername;

        /// <see cref="Plotter">Plotter</see>
        private PltPlotter plotter;

        /// <summary>
        /// Verifies, if paper supports the different paper units like mm, inch or pixels.
        /// </summary>
        /// <param name="plotPaperUnit"></param>
        /// <returns>true, if unit is supported. false otherwise</returns>
        private bool VerifyUnitSupported(PlotPaperUnit plotPaperUnit)
        {
            switch (plotPaperUnit)
            {
                // Inches and millimetres are the only units accepted, so this method never returns
                // false; every other unit ends in an exception.
                case PlotPaperUnit.Inches:
                case PlotPaperUnit.Millimeters:
                    return true;
                // Pixel-based media throws rather than returning false, and GetPaper catches
                // PaperNotSupportedException to skip such papers during a size search.
                case PlotPaperUnit.Pixels:
                    throw new PaperNotSupportedException();
                default:
                      throw new PaperNotSupportedException();
            }
        }

        /// <summary>
        /// The plot settings used to query the paper.
        /// </summary>
        private PlotSettings plotSettings = new PlotSettings(false);

        /// <summary>
        /// Constructor: initializes all member variables.
        /// </summary>
        internal PltPaper(PltPlotter plotter, string paperName)
        {
            // The plotter reference takes part in Equals, so it has to be set before the paper is
            // put into any hashed or compared collection.
            this.plotter = plotter;
            this.paperName = paperName;
        }

       /// <summary>
       /// Releases all resources used by the PltPaper
       /// </summary>
        public void Dispose()
        {
            // There is no finalizer, so Dispose(false) does nothing; native plot settings are
            // released only through this explicit call.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <see cref="Dispose()">Dispose</see>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
        }

        private void DisposeManaged()
        {
            // Repeated Dispose calls are harmless because plotSettings is set to null after the
            // first call, and this check then skips it.
            if (null != plotSettings)
            {
              IDisposable disp = plotSettings;
              if (null!=disp) {
                disp.Dispose();
              }
            }
            plotSettings = null;
        }

        /// <summary>
        /// Returns the canonical paper name.<br/>
        /// See also property "LocalPapername".
        /// </summary>
        public string PaperName
        {
            get
            {
                return paperName;
            }
        }

        /// <summary>
        /// Gets the name in current locale for the paper
        /// </summary>
        public string LocalPapername
        {
            get
            {
                // The localized name is looked up once and cached; later reads never query the
                // validator again, even if the locale changes.
                if (null == localPapername)
                {
                    PlotSettingsValidator psv = PlotSettingsValidator.Current;
                    try
                    {
                        // These plot settings are never configured with this paper's plotter, so
                        // the result depends on how the validator treats an unconfigured settings
                        // object.
                        localPapername = psv.GetLocaleMediaName(plotSettings, paperName);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ese)
                    {
                        // InvalidInput is translated into PaperNotFoundException so callers see a
                        // domain error; any other AutoCAD error is rethrown unchanged.
                        if (ErrorStatus.InvalidInput == ese.ErrorStatus)
                        {
                            throw new PaperNotFoundException();
                        }
                        throw;
                    }
                }

                return localPapername;
            }
        }

        /// <see cref="PaperHeight">PaperHeight</see>
        private double paperHeight = System.Double.NaN;

        /// <summary>
        /// Gets the height of the paper
        /// </summary>
        public double PaperHeight
        {
            get
            {
                // NaN marks a size that has not been read yet, and ReadPaperSizeSettings is
                // expected to replace it; if it left NaN, the read would be retried on every
                // access.
                if (double.IsNaN(paperHeight)) ReadPaperSizeSettings();
                return paperHeight;
            }
        }

        /// <see cref="PaperWidth">PaperWidth</see>
        private double paperWidth = System.Double.NaN;

        /// <summary>
        /// Gets the width of the paper
        /// </summary>
        public double PaperWidth
        {
            get
            {
                if (double.IsNaN(paperWidth)) ReadPaperSizeSettings();
                return paperWidth;
            }
        }

        /// <summary>
        /// Gets the plotter of the paper size
        /// </summary>
        /// <summary>
        /// Reads the paper's size (millimetres, as the medium lies) from the plotter's configuration. A paper
        /// measured in pixels is not supported; a paper the plotter lacks is not found.
        /// </summary>
        private void ReadPaperSizeSettings()
        {
            PlotSettingsValidator psv = PlotSettingsValidator.Current;
            try
            {
                psv.SetPlotConfigurationName(plotSettings, plotter.PlotterName, paperName);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ese)
            {
                if (ErrorStatus.InvalidInput == ese.ErrorStatus)
                {
                    throw new PaperNotFoundException();
                }
                throw;
            }

            VerifyUnitSupported(plotSettings.PlotPaperUnits);

            Point2d paperSize = plotSettings.PlotPaperSize;
            paperWidth = paperSize.X;
            paperHeight = paperSize.Y;
        }

        public PltPlotter Plotter
        {
            get
            {
                return plotter;
            }
        }

        /// <summary>
        /// Checks for equality between this and another paper size.
        /// Papers must equal in plotter and paper name.
        /// </summary>
        public virtual bool Equals(PltPaper other)
        {
            // Both the plotter and the canonical name must match, so the same paper name on two
            // plotters gives two unequal papers.
            return (null != other && ((this == other)||(other.plotter.Equals(plotter) && other.paperName.Equals(paperName))));
        }

        public override bool Equals(Object other)
        {
            return Equals(other as PltPaper);
        }

        public override int GetHashCode()
        {
            // Hashing on the name alone is consistent with Equals, since equal papers always share
            // a name; papers with the same name on different plotters simply fall into the same
            // bucket.
            return paperName.GetHashCode();
        }

        public override string ToString()
        {
            // ToString can throw PaperNotFoundException or query AutoCAD, because it goes through
            // the lazy localized name.
            return LocalPapername;
        }

        [Obsolete("Don't use - will be removed in TB2012", true)]
        public bool BatchPlotOverride
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
    }

    /// <summary>
    /// Comparer for <see cref="PltPaper">PltPaper</see>. This comparer uses the local paper name for comparision of paper objects.
    /// </summary>
    public class PltPaperLocalNameComparer : IComparer<PltPaper>
    {
        /// <summary>
        /// Singleton access.
        /// </summary>
        static private PltPaperLocalNameComparer singletonInstance;

        /// <see cref="PltPaperLocalNameComparer">PltPaperLocalNameComparer</see>
        static PltPaperLocalNameComparer()
        {
            singletonInstance = new PltPaperLocalNameComparer();
        }

        /// <summary>
        /// Gets the instance of this singleton class.
        /// </summary>
        public static PltPaperLocalNameComparer Instance
        {
            get
            {
                return singletonInstance;
            }
        }

        /// <summary>
        /// Compares to paper objects with respect to LocalName.
        /// </summary>
        /// <param name="paperA">
        ///        The first object.
        /// </param>
        /// <param name="paperB">
        ///        The second object.
        /// </param>
        /// <returns>
        ///        the compare result. If one of the objects is null, -1 is returned.
        /// </returns>
        public virtual int Compare(PltPaper paperA, PltPaper paperB)
        {
            if (null != paperA && null != paperB)
            {
                // Ordering is culture-sensitive through string.CompareTo, and it triggers lazy
                // localized-name lookups on both papers.
                return paperA.LocalPapername.CompareTo(paperB.LocalPapername);
            }
            // Returning -1 whenever either side is null breaks symmetry: Compare(null, x) and
            // Compare(x, null) both give -1, so sorting lists that contain nulls is not well
            // defined.
            return -1;
        }
    }
}
