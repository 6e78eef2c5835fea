/*
 * Holds the name, commentary and instrument type that a create or edit instrument dialog binds to.
 * Each setter passes the property's name to NotifyPropertyChanged of ValidationBaseNotify, and
 * values are stored without checks.
 */
using Autodesk.Map.IM.Tools.DataValidation;
using Autodesk.Map.IM.Modules.Survey.API;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>
    /// The values a create or edit instrument dialog binds to; Type stays All until a kind is chosen.
    /// </summary>
    public class InstrumentManagerLayer : ValidationBaseNotify
    {
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string commentary;

        public string Commentary
        {
            get { return commentary; }
            set
            {
                commentary = value;
                NotifyPropertyChanged("Commentary");
            }
        }

        /// <summary>
        /// Starts at SurveyInstrumentType.All, so a dialog that never sets a type leaves All in
        /// place; Name and Commentary start null.
        /// </summary>
        private SurveyInstrumentType type = SurveyInstrumentType.All;

        public SurveyInstrumentType Type
        {
            get { return type; }
            set
            {
                type = value;
                NotifyPropertyChanged("Type");
            }
        }
    }
}
