using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
    /// This class represent a plotter.
    /// <see cref="PltPlotterManager">PltPlotterManager</see> 
    /// </summary>
    public partial class PltPlotter : IEquatable<PltPlotter>, IDisposable
    {

        /// <summary>
        /// the list of papers
        /// </summary>
        private List<PltPaper> papers;

        /// <summary>
        /// Checks if the plotter is available in system and returns plot settings configured for it.
        /// </summary>
        /// <param name="plotSettings">receives the plot settings of the plotter</param>
        /// <exception cref="PlotterNotFoundException">if the plotter is not available</exception>
        private void VerifyPlotterExists(ref PlotSettings plotSettings)
        {
            PlotSettingsValidator psv = PlotSettingsValidator.Current;
            // A fresh, unowned settings object is created so the plotter can be tested without
            // touching the document's layouts.
            PlotSettings newSettings = new PlotSettings(false);
            bool verified = false;
            try
            {
                psv.SetPlotConfigurationName(newSettings, plotterName, null);
                // Ownership passes to the caller only after the configuration call succeeds; until
                // then, the finally block owns newSettings.
                plotSettings = newSettings;
                verified = true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ese)
            {
                // InvalidInput from SetPlotConfigurationName is taken to mean that no device has
                // this name.
                if (ErrorStatus.InvalidInput == ese.ErrorStatus)
                {
                    throw new PlotterNotFoundException(plotterName);
                }
                throw;
            }
            finally
            {
                // Disposes the native settings on every failure path, including rethrown errors,
                // so nothing leaks when the plotter is rejected.
                if (!verified)
                {
                    newSettings.Dispose();
                }
            }
        }

        /// <summary>
        /// ctor: stores the name of the plotter.
        /// </summary>
        /// <param name="plotterName">name of plotter</param>
        /// <exception cref="ArgumentNullException">if plotterName is null</exception>
        internal PltPlotter(String plotterName)
        {
            if (null == plotterName) throw new ArgumentNullException("plotterName");
            this.plotterName = plotterName;
            plotToFileSettingsRead = false;
        }

        /// <see cref="Dispose()">Dispose</see>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
        }

        /// <summary>
        /// Releases all resources used by the PltPlotter
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the papers of this plotter.
        /// </summary>
        private void DisposeManaged()
        {
            if (null != papers)
            {
                foreach (PltPaper paper in papers)
                {
                    if (null != paper)
                        paper.Dispose();
                }
            }
            papers = null;
        }

        /// <summary>
        /// Returns the list of papers available for this plotter in the current AutoCAD.
        /// </summary>
        public ICollection<PltPaper> Papers
        {
            get
            {
                // The media list needs an active document; without one, the list cannot be built
                // or returned, even if it was already cached.
                if (null == Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument)
                {
                    throw new DocumentNotOpenException();
                }

                // The list is built once and cached. Disposal sets it to null, so a later read
                // rebuilds it with new PltPaper instances.
                List<PltPaper> paperList = papers;
                if (null != paperList)
                {
                    return paperList;
                }

                PlotSettings plotSettings = null;
                VerifyPlotterExists(ref plotSettings);

                // The settings exist only to enumerate media names and are disposed here; each
                // PltPaper holds its own PlotSettings.
                using (plotSettings)
                {
                    StringCollection mediaNameList = PlotSettingsValidator.Current.GetCanonicalMediaNameList(plotSettings);
                    List<PltPaper> devList = new List<PltPaper>();
                    foreach (String name in mediaNameList)
                    {
                        PltPaper dev = new PltPaper(this, name);
                        devList.Add(dev);
                    }
                    // The cache is assigned only after every paper has been created, so an
                    // exception part-way through leaves no half-filled list behind.
                    papers = devList;
                }
                return papers;
            }
        }

        /// <see cref="PlotterName">PlotterName</see>
        private String plotterName = null;

        /// <summary>
        /// Gets the plotter name
        /// </summary>
        public string PlotterName
        {
            get
            {
                return plotterName;
            }
        }

        /// <see cref="IsNonePlotter">IsNonePlotter</see>
        private bool isNonePlotter = false;

        /// <summary>
        /// Gets/sets a value whether this plotter is a "None"-plotter
        /// </summary>
        public bool IsNonePlotter
        {
            get
            {
                return isNonePlotter;
            }
            set
            {
                isNonePlotter = value;
            }
        }

        /// <see cref="SupportsPlotToFile">SupportsPlotToFile</see>
        private bool plotToFileSettingsRead = false;

        /// <see cref="SupportsPlotToFile">SupportsPlotToFile</see>
        private bool supportsPlotToFile = false;

        /// <summary>
        /// Checks if this Plotter supports plot to file.
        /// </summary>
        public bool SupportsPlotToFile
        {
            get
            {
                // A "None" plotter reports false without reading any device settings.
                if (isNonePlotter)
                {
                    return false;
                }
                if (!plotToFileSettingsRead)
                {
                    // Read settings on demand
                    ReadPlotToFileSettings();
                }
                // The flag is set here as well as by the reader, so even a failed or partial read
                // is not retried.
                plotToFileSettingsRead = true;
                return supportsPlotToFile;
            }

        }

        /// <see cref="SupportsPlotToPaper">SupportsPlotToPaper</see>
        private bool supportsPlotToPaper = false;

        /// <summary>
        /// Checks if plotter supports plot to paper.
        /// </summary>
        public bool SupportsPlotToPaper
        {
            get
            {
                if (isNonePlotter)
                {
                    return false;
                }
                if (!plotToFileSettingsRead)
                {
                    // Read settings on demand
                    ReadPlotToFileSettings();
                }
                plotToFileSettingsRead = true;
                return supportsPlotToPaper;
            }

        }

        /// <summary>
        /// Gets a paper which is similar to the given paper size.
        /// </summary>
        /// <param name="width">Width of required paper</param>
        /// <param name="height">Height of required paper</param>
        /// <param name="tolerance">Tolerance for paper find in Millimeters</param>
        /// <returns>paper which is similar to the given paper size or null, if paper size
        ///          is not available.
        /// </returns>
        /// <summary>
        /// Reads from the plotter's configuration whether it can plot to a file and whether to paper: a
        /// device that must plot to a file can not plot to paper.
        /// </summary>
        private void ReadPlotToFileSettings()
        {
            using (Autodesk.AutoCAD.PlottingServices.PlotConfig config = Autodesk.AutoCAD.PlottingServices.PlotConfigManager.SetCurrentConfig(plotterName))
            {
                Autodesk.AutoCAD.PlottingServices.PlotToFileCapability capability = config.PlotToFileCapability;
                supportsPlotToFile = (Autodesk.AutoCAD.PlottingServices.PlotToFileCapability.NoPlotToFile != capability);
                supportsPlotToPaper = (Autodesk.AutoCAD.PlottingServices.PlotToFileCapability.MustPlotToFile != capability);
            }
        }

        public PltPaper GetPaper(double width, double height, double tolerance)
        {
            if (Double.IsNaN(width) || Double.IsInfinity(width) || width <= 0) throw new ArgumentException("Parameter has to be a valid double number greater than 0", "width");
            if (Double.IsNaN(height) || Double.IsInfinity(height) || height <= 0) throw new ArgumentException("Parameter has to be a valid double number greater than 0", "height");
            // A tolerance of 0 requires an exact match of both dimensions; negative values are
            // rejected.
            if (Double.IsNaN(tolerance) || Double.IsInfinity(tolerance) || tolerance < 0) throw new ArgumentException("Parameter has to be a valid double number not less than 0", "tolerance");
            // The first paper within tolerance in enumeration order wins, not the closest one. For
            // example, a request of 210×297 with tolerance 2 accepts 211×296.
            foreach(PltPaper paper in Papers) {
                try
                {
                    // Width is compared with width and height with height, so a paper in landscape
                    // orientation (297×210) will not match a portrait request of 210×297.
                    if (Math.Abs(paper.PaperWidth - width) <= tolerance && Math.Abs(paper.PaperHeight - height) <= tolerance)
                    {
                        return paper;
                    }
                }
                catch (PaperNotSupportedException)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a paper which is similar to the given paper size.
        /// </summary>
        /// <param name="paper">Paper description</param>
        /// <param name="tolerance">Tolerance for paper find in Millimeters</param>
        /// <returns>paper which is similar to the given paper size or null, if paper size
        ///          is not available.
        /// </returns>
        public PltPaper GetPaper(PltPaper paper, double tolerance)
        {
            if (null == paper)
            {
                throw new ArgumentNullException();
            }
            // The reference paper may belong to another plotter; only its size is used, and
            // reading that size can throw PaperNotSupportedException here, since this path does
            // not catch it.
            return GetPaper(paper.PaperWidth, paper.PaperHeight, tolerance);
        }

        /// <summary>
        /// Gets a paper with given  canonical name.
        /// </summary>
        /// <param name="canonicalPaperName">Name of required paper</param>
        /// <returns>paper with given canonical name or null, if paper size
        ///          is not available.
        /// </returns>
        public PltPaper GetPaper(String canonicalPaperName)
        {
            if (null == canonicalPaperName) throw new ArgumentNullException("canonicalPaperName");
            foreach (PltPaper paper in Papers)
            {
                // The match is ordinal and case-sensitive on the canonical name, not the localized
                // name.
                if (paper.PaperName.Equals(canonicalPaperName))
                {
                    return paper;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks for equality between this and another device.
        /// Devices are equal in name.
        /// </summary>
        /// <returns>true,if both devices match</returns>
        public virtual bool Equals(PltPlotter other)
        {
            // Only the name decides equality; IsNonePlotter and the cached papers are ignored.
            return (null != other && ((this == other)||(other.plotterName.Equals(plotterName))));
        }

        /// <see cref="Equals(PltPlotter)">Equals</see>
        public override bool Equals(Object other)
        {
            return Equals(other as PltPlotter);
        }

        /// <see cref="GetHashCode">GetHashCode</see>
        public override int GetHashCode()
        {
            return plotterName.GetHashCode();
        }

        /// <see cref="ToString">ToString</see>
        public override string ToString()
        {
            return plotterName;
        }
        
    } // class
}
