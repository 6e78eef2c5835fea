using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    /// <summary>
    /// Tells a survey dialog what to show when it opens: the tab (<see cref="TabItemIndex"/>), the
    /// session or field code list (<see cref="SessionFID"/>) and the rows to select
    /// (<see cref="ElementsToHighlight"/>). Placed on a wizard page it is a link that opens the
    /// field code list manager with itself as the selector.
    /// </summary>
    public class DialogContentSelector : TextBlock
    {
        /// <summary>The tab of the field code list manager that the project management opens.</summary>
        public const int ProjectView = 0;

        public DialogContentSelector()
        {
            var link = new Hyperlink(new Run("Manage field code lists..."))
            {
                Command = SurveyApplication.OpenFieldCodeManagerCommand,
                CommandParameter = this
            };
            Inlines.Add(link);
        }

        public DialogContentSelector(int tabItemIndex, long sessionFID)
            : this(tabItemIndex, sessionFID, null)
        {
        }

        public DialogContentSelector(int tabItemIndex, List<long> elementsToHighlight)
            : this(tabItemIndex, 0, elementsToHighlight)
        {
        }

        public DialogContentSelector(int tabItemIndex, long sessionFID, List<long> elementsToHighlight)
        {
            TabItemIndex = tabItemIndex;
            SessionFID = sessionFID;
            ElementsToHighlight = elementsToHighlight;
        }

        public int TabItemIndex { get; set; }

        /// <summary>The FID of the session (measurement dialog) or field code list (field code list manager); 0 when none.</summary>
        public long SessionFID { get; set; }

        /// <summary>The FIDs of the rows to select; null or empty selects none.</summary>
        public List<long> ElementsToHighlight { get; set; }
    }
}
