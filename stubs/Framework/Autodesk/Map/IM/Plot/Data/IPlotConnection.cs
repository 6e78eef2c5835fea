// Stand-in for the framework's plot data connection of a document: its plot library, units and permissions.
using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotConnection
    {
        TBConnection Connection { get; }

        Forms.Document Document { get; }

        IPlotLibrary Library { get; }

        /// <summary>False once the connection was invalidated (its document closed).</summary>
        bool Valid { get; }

        event EventHandler Invalidated;

        /// <summary>The document's length unit.</summary>
        void GetDefaultLengthUnit(ref MeasuringUnit lengthUnit, ref bool isMetric, ref bool isUserDefined);

        bool VerifyFeatureClassPermissions();

        bool VerifyDomainPermissions();
    }
}
