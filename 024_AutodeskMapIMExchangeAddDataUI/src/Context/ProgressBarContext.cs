/*
 * Holds one progress bar's information text, value and maximum; each setter stores its field and
 * then calls NotifyChange with the property's name, even when the value is unchanged.
 */
using Autodesk.Map.IM.Exchange.AddData.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// A progress bar of the progress display: what it stands for, its value and its maximum.
    /// </summary>
    public class ProgressBarContext : ContextBase
    {
        private string _information;
        private int _value;
        private int _maximum;

        public string Information
        {
            get { return _information; }
            set
            {
                // The field is stored before the notification, so a reader called back during it
                // gets the new text.
                _information = value;
                NotifyChange("Information");
            }
        }

        public int Value
        {
            get { return _value; }
            set
            {
                // Value is not checked against Maximum, so callers may set the two in either
                // order.
                _value = value;
                NotifyChange("Value");
            }
        }

        public int Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                NotifyChange("Maximum");
            }
        }
    }
}
