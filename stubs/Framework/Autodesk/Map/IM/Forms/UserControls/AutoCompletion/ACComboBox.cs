// Stand-in for the framework's auto-completing combo box: a combo box that completes typed text from its items.
using System.ComponentModel;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Forms.UserControls.AutoCompletion
{
    public class ACComboBox : ComboBox
    {
        public ACComboBox(IContainer container)
        {
            container.Add(this);
        }

        public bool AutoComplete
        {
            get { return AutoCompleteMode != AutoCompleteMode.None; }
            set
            {
                AutoCompleteSource = AutoCompleteSource.ListItems;
                AutoCompleteMode = value ? AutoCompleteMode.SuggestAppend : AutoCompleteMode.None;
            }
        }
    }
}
