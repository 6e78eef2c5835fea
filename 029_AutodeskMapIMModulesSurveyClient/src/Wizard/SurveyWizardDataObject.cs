/*
 * Holds the survey wizard's shared data for one document: the project selection cache, the wizard
 * control and navigation panel, and database objects built from the document's connection.
 * Settings, the helper, instruments, operators and grid settings are created on first access and
 * reused after that; settings and grid settings are created under double-checked locks. Two
 * dependency properties hold the tape instrument and the field code lists, and field code lists
 * receive a Name sort when they are assigned. At most one critical identical points window is
 * tracked; it is closed when the calculation project changes or when another one is opened.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages;
using E = Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard
{
    [System.Reflection.Obfuscation(Exclude=true)]
    internal class SurveyWizardDataObject : WizardDataObject
    {
        
        #region variables

        /// <summary>
        /// Ascending sort by Name, added to the default collection view of each field code list
        /// collection assigned in OnFieldCodeListsChanged.
        /// </summary>
        private static readonly System.ComponentModel.SortDescription sortDescr = new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending);

        /// <summary>
        /// The lock objects are static and therefore shared by all instances, while the fields they
        /// guard belong to each instance.
        /// </summary>
        private static readonly object surveySettingsLock = new object();
        private static readonly object dataGridCustomSettingsLock = new object();
        #endregion

        #region dependency properties

        /// <summary>
        /// BindsTwoWayByDefault makes bindings to this property write their changes back into it
        /// without an explicit Mode.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SurveyInstrumentTapeProperty =
            System.Windows.DependencyProperty.Register("SurveyInstrumentTape", typeof(Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstrument),
                                                    typeof(SurveyApplication),
                                                    new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstrument SurveyInstrumentTape
        {
            get { return (Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstrument)GetValue(SurveyInstrumentTapeProperty); }
            set { SetValue(SurveyInstrumentTapeProperty, value); }
        }


        public static readonly System.Windows.DependencyProperty SurveyFieldCodeListsProperty =
            System.Windows.DependencyProperty.Register("SurveyFieldCodeLists", typeof(Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyFieldCodeLists),
                                                    typeof(SurveyWizardDataObject),
                                                    new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFieldCodeListsChanged));

        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyFieldCodeLists SurveyFieldCodeLists
        {
            get { return (Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyFieldCodeLists)GetValue(SurveyFieldCodeListsProperty); }
            set { SetValue(SurveyFieldCodeListsProperty, value); }
        }

        /// <summary>
        /// Only values that implement ICollection are sorted; the sort goes on the default view,
        /// which is the view that WPF bindings to the collection use unless another view is given.
        /// </summary>
        private static void OnFieldCodeListsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue is System.Collections.ICollection)
            {
                System.Windows.Data.CollectionViewSource.GetDefaultView(e.NewValue as System.Collections.ICollection).SortDescriptions.Add(sortDescr);
            }
        }

        #endregion

        #region blocks

        private Autodesk.Map.IM.Modules.Survey.Client.Utils.SurveyHelper surveyHelper;
        private Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveySettings surveySettings;
        private Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting.DataGridCustomSettings dataGridCustomSettings;
        #endregion

        #region objects

        internal SurveyWizardDataObject(Autodesk.Map.IM.Forms.Document document)
            : base(document)
        {
            // The cache is created on the document's connection and subscribed here; the
            // controller attaches its own handler to the same cache.
            this.Cache = new Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer.SurveyProjectSelection(this.TBConnection);
            this.Cache.PropertyChanged += Cache_PropertyChanged;
        }

        /// <summary>
        /// Switching the calculation project closes the open identical points window; the string
        /// must match the cache's property name.
        /// </summary>
        void Cache_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "SurveyCalculationProject")
            {
                CloseCriticalIdenticalPointsWindow();
            }
        }

        #endregion

        #region properties

        public SurveyApplication SurveyApplication
        {
            get { return Autodesk.Map.IM.Modules.Survey.Client.Utils.WeakSingleton<SurveyApplication>.Instance; }
        }

        public Autodesk.Map.IM.Forms.WpfControls.Wizard.WizardControl WizardControl { get; set; }
        public SurveyWizardNavigationPanel NavigationPanel { get; set; }
        /// <summary>
        /// Every object created on demand in this class is built from this connection.
        /// </summary>
        public Autodesk.Map.IM.Data.TBConnection TBConnection
        {
            get { return Document.Connection; }
        }

        /// <summary>
        /// Created on the first read through GetSurveyHelper and returned from the field after
        /// that.
        /// </summary>
        internal Autodesk.Map.IM.Modules.Survey.Client.Utils.SurveyHelper SurveyHelper
        {
            get
            {
                if (surveyHelper == null)
                {
                    surveyHelper = this.TBConnection.GetSurveyHelper();
                }
                return surveyHelper;
            }
        }

        /// <summary>
        /// Double-checked creation: the outer test skips the lock once settings are loaded, and the
        /// inner test stops a second thread that waited on the lock from loading them again.
        /// </summary>
        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveySettings SurveySettings
        {
            get
            {
                if (surveySettings == null)
                {
                    lock(surveySettingsLock)
                    {
                        if (surveySettings == null)
                        {
                            surveySettings = Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveySettings.GetSettings(this.TBConnection);
                        }
                    }
                }
                return surveySettings;
            }
        }

        /// <summary>
        /// Not stored here: each read calls UserSetting.GetInstance for the document.
        /// </summary>
        public Autodesk.Map.IM.Modules.Survey.Client.Utils.UserSetting UserSettings
        {
            get { return Autodesk.Map.IM.Modules.Survey.Client.Utils.UserSetting.GetInstance(this.Document); }
        }

        public Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer.SurveyProjectSelection Cache { get; private set; }

        private Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstruments SurveyInstruments { get; set; }
        /// <summary>
        /// The instrument collection is built once on first read and reused after that.
        /// </summary>
        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstruments SurveyInstrumentsLazy
        {
            get
            {
                if (SurveyInstruments == null)
                {
                    SurveyInstruments = new Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstruments(this.TBConnection);
                }
                return SurveyInstruments;
            }
        }

        /// <summary>
        /// Once the tape is set, reads return it without searching. Otherwise the first instrument
        /// of type Tape is taken; if there is none, a default tape is created, saved and added to
        /// the collection, so later reads and searches find it.
        /// </summary>
        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstrument SurveyInstrumentTapeLazy
        {
            get
            {
                if (this.SurveyInstrumentTape == null)
                {
                    foreach (Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstrument inst in this.SurveyInstrumentsLazy)
                    {
                        if (inst.Type == API.SurveyInstrumentType.Tape)
                        {
                            this.SurveyInstrumentTape = inst;
                            break;
                        }
                    }
                    if (this.SurveyInstrumentTape == null)
                    {
                        this.SurveyInstrumentTape = Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstrument.CreateDefaultTape(this.TBConnection);
                        this.SurveyInstrumentTape.Save();
                        this.SurveyInstrumentsLazy.Add(this.SurveyInstrumentTape);
                    }
                    if (this.SurveyInstrumentTape == null)
                    {
                        throw new UnexpectedException(Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ExceptionMsgExpectedDefaultTapeInstrumentNotFound);
                    }
                }
                return this.SurveyInstrumentTape;
            }
        }

        private Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyOperators SurveyOperators { get; set; }
        /// <summary>
        /// The operator collection is built once on first read and reused after that.
        /// </summary>
        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyOperators SurveyOperatorsLazy
        {
            get
            {
                if (SurveyOperators == null)
                {
                    SurveyOperators = new Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyOperators(this.TBConnection);
                }
                return SurveyOperators;
            }
        }
        
        /// <summary>
        /// Uses the same double-checked creation as SurveySettings, with its own lock object.
        /// </summary>
        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting.DataGridCustomSettings DataGridCustomSettings
        {
            get
            {
                if (dataGridCustomSettings == null)
                {
                    lock (dataGridCustomSettingsLock)// performance and thread safety
                    {
                        if (dataGridCustomSettings == null)// performance and thread safety
                        {
                            dataGridCustomSettings = new Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting.DataGridCustomSettings(this.TBConnection);
                        }
                    }
                }
                return dataGridCustomSettings;
            }
        }

        /// <summary>
        /// Only OpenCriticalIdenticalPointsWindow and CloseCriticalIdenticalPointsWindow change
        /// this value.
        /// </summary>
        internal CriticalIdenticalPoints CriticalIdenticalPointsWindow { get; private set; }

        #endregion

        #region methods

#endregion
        /// <summary>
        /// Does nothing when no window is open; after closing, the reference is cleared so a second
        /// call also does nothing.
        /// </summary>
        internal void CloseCriticalIdenticalPointsWindow()
        {
            if(CriticalIdenticalPointsWindow != null)
            {
                CriticalIdenticalPointsWindow.Close();
                CriticalIdenticalPointsWindow = null;
            }
        }
        /// <summary>
        /// Any earlier window is closed first so at most one is shown; the new window is stored
        /// before Show, so a later close reaches it.
        /// </summary>
        internal void OpenCriticalIdenticalPointsWindow(CriticalIdenticalPoints newCriticalIdenticalPointsWindow)
        {
            CloseCriticalIdenticalPointsWindow();
            this.CriticalIdenticalPointsWindow = newCriticalIdenticalPointsWindow;
            CriticalIdenticalPointsWindow.Show();
        }
    }
}
