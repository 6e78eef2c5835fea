/*
 * Settings window whose DataContext is a single generic reference row, read once at construction
 * from TB_SUR_CALC_PROJECT through SurveyGenericLayer, so the XAML bindings edit that row
 * directly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;

using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    ///<summary>
    /// Interaction logic for ProjectSettings.xaml
    ///</summary>
    internal partial class ProjectSettings
    {
        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        public ProjectSettings()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the DataContext is set on a fully built element
            // tree.
            InitializeDataContext();
        }
        #endregion

        #region Props and Funcs
        #region InitializeDataContext
        /// <summary>
        /// Initializes the properties values
        /// </summary>
        private void InitializeDataContext()
        {
            var _row = SurveyGenericLayer.GetGenericReferenceRow(SurveyApplication.DataObject.TBConnection, "TB_SUR_CALC_PROJECT", "TB_SUR_CALC_PROJECT_REF");
            // When no row comes back, DataContext is left as it was and the bindings have no row
            // to show.
            if (_row == null)
            {
                return;
            }
            DataContext = _row;
        }
        #endregion

        private SurveyApplication SurveyApplication
        {
            // Resolves the shared SurveyApplication on each access through WeakSingleton instead
            // of keeping a reference.
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }
        #endregion
    }
}
