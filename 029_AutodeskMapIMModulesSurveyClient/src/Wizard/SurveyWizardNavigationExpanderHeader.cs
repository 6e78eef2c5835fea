/*
 * User control for the survey wizard's navigation expander header; after loading its XAML it binds
 * to the survey application's project selection cache.
 */
using System.ComponentModel;
using System.Windows;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using E = Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard
{
    public partial class SurveyWizardNavigationExpanderHeader : System.Windows.Controls.UserControl
    {
        public SurveyWizardNavigationExpanderHeader()
        {
            InitializeComponent();
            // The data context is set in the constructor, so the SurveyApplication singleton and
            // its DataObject must already exist when this control is created.
            this.DataContext = this.SurveyApplication.DataObject.Cache;
        }

        private SurveyApplication SurveyApplication
        {
            get { return Autodesk.Map.IM.Modules.Survey.Client.Utils.WeakSingleton<SurveyApplication>.Instance; }
        }
    }
}
