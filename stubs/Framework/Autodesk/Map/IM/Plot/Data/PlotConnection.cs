// Stand-in for the framework's plot data connection of a document: its plot library (held in memory), units and table permissions.
using System;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotConnection : IPlotConnection
    {
        private readonly Forms.Application application;

        internal PlotConnection(Forms.Application application, TBConnection connection)
        {
            this.application = application;
            Connection = connection;
            Library = new PlotLibrary(this);
        }

        public TBConnection Connection { get; }

        /// <summary>The open document of the connection.</summary>
        public Forms.Document Document => application?.Documents.FirstOrDefault(d => ReferenceEquals(d.Connection, Connection)) ?? Connection.GetDocument();

        public IPlotLibrary Library { get; }

        public bool Valid { get; private set; } = true;

        public event EventHandler Invalidated;

        /// <summary>Ends the connection: its users are told through <see cref="Invalidated"/>.</summary>
        public void Invalidate()
        {
            if (!Valid)
                return;
            Valid = false;
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        public void GetDefaultLengthUnit(ref MeasuringUnit lengthUnit, ref bool isMetric, ref bool isUserDefined)
        {
            lengthUnit = Connection.GetUnit(MeasuringUnitType.Length);
            isMetric = lengthUnit == MeasuringUnit.Meter || lengthUnit == MeasuringUnit.Millimeter;
            isUserDefined = false;
        }

        /// <summary>Whether the plot feature classes (PLT_PLOT, PLT_PLOT_MAP) may be read.</summary>
        public bool VerifyFeatureClassPermissions()
        {
            string operation;
            return new[] { "PLT_PLOT", "PLT_PLOT_MAP" }.All(n => new DBTable(Connection, n).IsDatabaseOperationAllowed(new[] { PrivilegeType.PRIVILEGES_READ }, out operation));
        }

        /// <summary>Whether the plot data model's domain tables (PLT_..._TBD) may be read.</summary>
        public bool VerifyDomainPermissions()
        {
            string operation;
            return Connection.FeatureClasses.Where(c => c.Name.StartsWith("PLT_", StringComparison.OrdinalIgnoreCase) && c.Name.EndsWith("_TBD", StringComparison.OrdinalIgnoreCase))
                .All(c => new DBTable(Connection, c.Name).IsDatabaseOperationAllowed(new[] { PrivilegeType.PRIVILEGES_READ }, out operation));
        }
    }
}
