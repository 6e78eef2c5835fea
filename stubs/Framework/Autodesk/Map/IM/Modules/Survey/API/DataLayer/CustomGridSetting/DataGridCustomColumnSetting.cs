// Stand-in for the survey module's stored format of one grid column: width, decimal places and units chosen by the user.
using System.ComponentModel;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomColumnSetting : INotifyPropertyChanged
    {
        private int width = int.MinValue;
        private int decimalPlaces = int.MinValue;
        private MeasuringUnit unitLength;
        private MeasuringUnit unitAngle;

        public DataGridCustomColumnSetting(MeasuringUnit unitLength, MeasuringUnit unitAngle)
        {
            this.unitLength = unitLength;
            this.unitAngle = unitAngle;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The width in pixels; int.MinValue while not set.</summary>
        public int Width
        {
            get { return width; }
            set { width = value; IsDefault = false; Notify("Width"); }
        }

        /// <summary>The decimal places shown; int.MinValue while not set.</summary>
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set { decimalPlaces = value; IsDefault = false; Notify("DecimalPlaces"); Notify("Format"); }
        }

        /// <summary>The .NET number format of the decimal places (e.g. "F3"); null while they are not set.</summary>
        public string Format
        {
            get { return decimalPlaces == int.MinValue ? null : "F" + decimalPlaces; }
        }

        /// <summary>The length unit the column shows.</summary>
        public MeasuringUnit UnitLength
        {
            get { return unitLength; }
            set { unitLength = value; IsDefault = false; Notify("UnitLength"); }
        }

        /// <summary>The angle unit the column shows.</summary>
        public MeasuringUnit UnitAngle
        {
            get { return unitAngle; }
            set { unitAngle = value; IsDefault = false; Notify("UnitAngle"); }
        }

        /// <summary>The unit of the values of an instrument column (the instrument's unit); null while not set.</summary>
        public MeasuringUnit? UnitData { get; set; }

        /// <summary>True while the user has changed nothing of the column.</summary>
        public bool IsDefault { get; private set; } = true;

        private void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
