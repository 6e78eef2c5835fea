using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish.UI.ViewModel
{
    /// <summary>
    /// The view model for DWG configuration
    /// </summary>
    public class DWGConfigurationViewModel : AbstractViewModel
    {
        #region Public design time icons

        /// <summary>
        /// Override CS tooltip for OverrideCSButton.
        /// </summary>
        public static string OVERRIDECS_TOOLTIP = Resources.PublishUI_AssignCSTooltip;

        /// <summary>
        /// Override CS tooltip disable for OverrideCSButton.
        /// </summary>
        public static string OVERRIDECS_DISABLE_TOOLTIP = Resources.PublishUI_AssignCSTooltipDisabled;
        
        /// <summary>
        /// Override CS icon for OverrideCSButton
        /// </summary>
        public static string OVERRIDECS_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/AssignCS.ico";

        /// <summary>
        /// ExternalReference on tooltip for SetExternalReferenceButton.
        /// </summary>
        public static string SETEXTERNAL_ON_TOOLTIP = Resources.PublishUI_SetExternalReference_On;

        /// <summary>
        /// ExternalReference off tooltip for SetExternalReferenceButton.
        /// </summary>
        public static string SETEXTERNAL_OFF_TOOLTIP = Resources.PublishUI_SetExternalReference_Off;

        /// <summary>
        /// ExternalReference disable tooltip for SetExternalReferenceButton.
        /// </summary>
        public static string SETEXTERNAL_DISABLE_TOOLTIP = Resources.PublishUI_SetExternalReference_Disable;

        /// <summary>
        /// ExternalReference on icon for SetExternalReferenceButton.
        /// </summary>
        public static string SETEXTERNAL_ON_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/EXTERNAL_REFERENCE_On.ico";

        /// <summary>
        /// ExternalReference off icon for SetExternalReferenceButton.
        /// </summary>
        public static string SETEXTERNAL_OFF_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/EXTERNAL_REFERENCE_Off.ico";

        /// <summary>
        /// ExternalReference disbale icon for SetExternalReferenceButton.
        /// </summary>
        public static string SETEXTERNAL_DISABLE_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/EXTERNAL_REFERENCE_Disable.ico";

        /// <summary>
        /// Apply template tooltip for ApplyTemplateButton.
        /// </summary>
        public static string APPLY_TEMPLATE_TOOLTIP = Resources.PublishUI_ApplyTemplate;

        /// <summary>
        /// Apply template icon for ApplyTemplateButton.
        /// </summary>
        public static string APPLY_TEMPLATE_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/Template.ico";

        /// <summary>
        /// Has getdata capabilty yes tooltip for GetDataCapabilityButton.
        /// </summary>
        public static string FDODATA_YES_TOOLTIP = Resources.PublishUI_FDOData_Yes;

        /// <summary>
        /// Has getdata capabilty no tooltip for GetDataCapabilityButton.
        /// </summary>
        public static string FDODATA_NO_TOOLTIP = Resources.PublishUI_FDOData_No;

        /// <summary>
        /// Has getdata capabilty yes icon for GetDataCapabilityButton.
        /// </summary>
        public static string FDO_DATA_YES_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/FDO_Data_Yes.png";

        /// <summary>
        /// Has getdata capabilty no icon for GetDataCapabilityButton.
        /// </summary>
        public static string FDO_DATA_NO_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/FDO_Data_No.png";
        #endregion

        #region Members

        private readonly ObservableCollection<SchemaConfigurationViewModel> mSchemas;
        private readonly ReadOnlyObservableCollection<SchemaConfigurationViewModel> mReadonlySchemas;

        private DWGPublishConfiguration mConfiguration;

        /// <summary>
        /// the binded SchemaConfigCollection
        /// </summary>
        private ObservableCollection<SchemaPublishConfiguration> mBindedSchemaCollection;

        private string mErrorMessage;
        private bool? mIsBranchSelected;
        #endregion

        #region Constructors

        /// <summary>
        /// Initialize with file.
        /// </summary>
        public DWGConfigurationViewModel(string fileName)
            : this(new DWGPublishConfiguration(fileName))
        {
        }

        public DWGConfigurationViewModel(DWGPublishConfiguration config)
		{
			mSchemas = new ObservableCollection<SchemaConfigurationViewModel>();
			mReadonlySchemas = new ReadOnlyObservableCollection<SchemaConfigurationViewModel>(mSchemas);

			Configuration = config;
		}

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose 
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~DWGConfigurationViewModel()
        {
            Dispose();
        }

        #endregion
        
        #region Own Properties
        /// <summary>
        /// DWGConfiguration
        /// </summary>
        /// <remarks>
        /// Only use the Configuration properties to get necessary binding values</remarks>
        public DWGPublishConfiguration Configuration
        {
            get { return mConfiguration; }
            set
            {
                if (mConfiguration == value)
                    return;

                if (mConfiguration != null)
                {
                    // First, unregister the config first.
                    mConfiguration.PropertyChanged -= mConfiguration_PropertyChanged;

                    // Unbinding the old schema collection disposes its schema view models before
                    // the new configuration is attached.
                    BindedSchemaCollection = null;
                }

                mConfiguration = value;
                // With no configuration the override CS button stays enabled.
                IsOverrideCSEnabled = mConfiguration == null || ! mConfiguration.IsFDOContained;
                if (mConfiguration != null)
                {
                    mConfiguration.PropertyChanged += mConfiguration_PropertyChanged;
                    BindedSchemaCollection = mConfiguration.SchemaConfigurationCollection;
                }
            }
        }

        void mConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            // we don't fire this bool property and leave to the inner schemaviewmodel to fire it.
            if (String.Equals(name, "IsSchemaMappingExtended", StringComparison.Ordinal) || String.Equals(name, "IsPropertyMappingExtended", StringComparison.Ordinal))
                return;
            if (String.Equals(name, "IsFDOContained", StringComparison.Ordinal))
            { 
                IsOverrideCSEnabled = !mConfiguration.IsFDOContained;
                return;
            }
            // The configuration raises CSOverride, but bindings listen for OverrideCSName, so the
            // name is mapped before it is forwarded.
            if (String.Equals(name, "CSOverride", StringComparison.Ordinal)) // special case for Override CS
                name = "OverrideCSName";
            if (String.Equals(name, "SchemaConfigurationCollection", StringComparison.Ordinal))
            {
                // special case for SchemaConfig collection
                BindedSchemaCollection = mConfiguration.SchemaConfigurationCollection;
                return;
            }
            FirePropertyChanged(name);
        }

        /// <summary>
        /// set or remove the Schema Collection to Bind with.
        /// </summary>
        private ObservableCollection<SchemaPublishConfiguration> BindedSchemaCollection
        {
            set
            {
                if (mBindedSchemaCollection == value)
                    return;

                // clear the binded collection now.
                if (mBindedSchemaCollection != null)
                {
                    mBindedSchemaCollection.CollectionChanged -= SchemaConfigurationCollection_CollectionChanged;
                    // The items are copied first so the view models can be unhooked and disposed
                    // after mSchemas is cleared.
                    List<SchemaConfigurationViewModel> removedItems = new List<SchemaConfigurationViewModel>();
                    removedItems.AddRange(mSchemas);
                    mSchemas.Clear();
                    foreach (SchemaConfigurationViewModel viewModel in removedItems)
                    {
                        viewModel.ParentDWG = null;
                        viewModel.PropertyChanged -= viewModel_PropertyChanged;
                        viewModel.Dispose();
                    }
                }
                mBindedSchemaCollection = value;
                // rebuild view models
                if (mBindedSchemaCollection != null)
                {
                    SchemaConfigurationViewModel viewModel;
                    foreach (SchemaPublishConfiguration configModel in mBindedSchemaCollection)
                    {
                        // Every schema view model points back to this DWG through ParentDWG and is
                        // unhooked again on unbind.
                        viewModel = new SchemaConfigurationViewModel(configModel) {ParentDWG = this};
                        viewModel.PropertyChanged += viewModel_PropertyChanged;
                        mSchemas.Add(viewModel);
                    }
                    // The handler is attached only after the first fill, so building the initial
                    // list does not raise change events.
                    mBindedSchemaCollection.CollectionChanged += SchemaConfigurationCollection_CollectionChanged;
                }

                // With a null collection mSchemas is empty and the branch state comes back as
                // null.
                RefreshIsBranchSelected();
            }
        }

        private void SchemaConfigurationCollection_CollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            // if the collection is Reset
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // clear the current collection and create a new one.
                List<SchemaConfigurationViewModel> removedItems = new List<SchemaConfigurationViewModel>();
                removedItems.AddRange(mSchemas);
                mSchemas.Clear();
                foreach (SchemaConfigurationViewModel viewModel in removedItems)
                {
                    viewModel.ParentDWG = null;
                    viewModel.PropertyChanged -= viewModel_PropertyChanged;
                    viewModel.Dispose();
                }
                // the latest item list.
                foreach (SchemaPublishConfiguration configModel in mBindedSchemaCollection)
                {
                    SchemaConfigurationViewModel viewModel = new SchemaConfigurationViewModel(configModel) {ParentDWG = this};
                    viewModel.PropertyChanged += viewModel_PropertyChanged;
                    mSchemas.Add(viewModel);
                }
                RefreshIsBranchSelected();
            }
            else
            {
                // remove the removed items 
                if (e.OldItems != null)
                {
                    // Each removed item is taken from the same starting index, because every
                    // removal shifts the next one down into that slot. For example, removing 2
                    // items at index 3 runs RemoveAt(3) twice.
                    foreach (object dumy in e.OldItems)
                    {
                        SchemaPublishConfiguration configModel = (SchemaPublishConfiguration)dumy;
                        // don't care about which configModel is removed
                        // always remove the item from the old index.
                        SchemaConfigurationViewModel viewModel = mSchemas[e.OldStartingIndex];
                        mSchemas.RemoveAt(e.OldStartingIndex);
                        viewModel.PropertyChanged -= viewModel_PropertyChanged;
                        viewModel.Dispose();
                    }
                }
				// handle the new items
				if (e.NewItems != null)
				{
					// New items go in one after another from NewStartingIndex, so three new items
					// at index 1 land at 1, 2 and 3.
					int index = e.NewStartingIndex;
					foreach (SchemaPublishConfiguration configModel in e.NewItems)
					{
						// As in the Reset and rebind paths, ParentDWG is set on view models
						// added here.
						SchemaConfigurationViewModel viewModel = new SchemaConfigurationViewModel(configModel) {ParentDWG = this};
						viewModel.PropertyChanged += viewModel_PropertyChanged;
						mSchemas.Insert(index, viewModel);
						index++;
					}
				}
				// modified item list would not interest us on view ...
                RefreshIsBranchSelected();
            }
        }

        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            SchemaConfigurationViewModel schemaViewModel = sender as SchemaConfigurationViewModel;
            // A schema's error message becomes this DWG's error message, so the most recent one is
            // the one shown.
            if (String.Equals(e.PropertyName, "ErrorMessage", StringComparison.Ordinal) && schemaViewModel != null)
            {
                ErrorMessage = schemaViewModel.ErrorMessage;
            }
            else if (String.Equals(name, "IsBranchSelected", StringComparison.Ordinal) && schemaViewModel != null)
            {
                RefreshIsBranchSelected();
            }
        }

        /// <summary>
        /// Binded Schemas, the collection shared with FDOConfigurationViewModel
        /// </summary>
        /// <remarks>
        /// It the returned ReadOnlyObservableCollection for data binding.
        /// </remarks>
        public ReadOnlyObservableCollection<SchemaConfigurationViewModel> SchemaConfigurationCollection
        {
            get { return mReadonlySchemas; }
        }
        
        /// <summary>
        /// the display override CS value name for data binding
        /// </summary>
        public string OverrideCSName
        {
            get
            {
                if (mConfiguration == null)
                    return Resources.DWGConfigurationViewModel_UnknownCS;
                CSOverrideConfiguration config = mConfiguration.CSOverride;
                if (config != null && !String.IsNullOrEmpty(config.Name))
                    return config.Name;
                return Resources.DWGConfigurationViewModel_UnknownCS;
            }
        }

        private bool mIsOverrideCSEnabled = true;

        /// <summary>
        /// if the OverrideCS button is enabled for uses
        /// </summary>
        public bool IsOverrideCSEnabled
        {
            get { return mIsOverrideCSEnabled; }
            set
            {
                if (mIsOverrideCSEnabled == value)
                    return;
                mIsOverrideCSEnabled = value;
                FirePropertyChanged("IsOverrideCSEnabled");
                // set the ToolTip
                OverrideCSTooltip = value?Resources.PublishUI_AssignCSTooltip:Resources.PublishUI_AssignCSTooltipDisabled;
            }
        }
        private string mOverrideCSTooltip = Resources.PublishUI_AssignCSTooltip;
        /// <summary>
        /// the Override CS Button Tooltip for updation
        /// </summary>
        public string OverrideCSTooltip
        {
            get { return mOverrideCSTooltip; }
            set
            {
                if (String.Equals(mOverrideCSTooltip, value, StringComparison.Ordinal))
                    return;
                mOverrideCSTooltip = value;
                FirePropertyChanged("OverrideCSTooltip");
            }
        }

        /// <summary>
        /// the Override CS Button Icon
        /// </summary>
        public string OverrideCSIcon
        {
            get { return OVERRIDECS_ICON; }
        }

        /// <summary>
        /// Flip change the bool value
        /// </summary>
        public bool IsExternalReference
        {
            get { return mConfiguration.IsExternalReference; } 
            set { mConfiguration.IsExternalReference = value; }
        }

        /// <summary>
        /// the set external reference tooltip, normally it's based on the above bool values
		/// If PU is running on a network drive, disable the External Reference option
        /// </summary>
        public string SetExternalReferenceTooltip
        {
			// If PU is running on a network drive, disable the External Reference option
			get
			{
				// The network check is made on every read, so the tooltip and the icon follow the
				// drive type of FileName.
				if (!IsLocal(FileName))
				{
					return SETEXTERNAL_DISABLE_TOOLTIP;
				}
				// somehow, this intent is conflicted with the design of 2008. 
				// since PU08 support update, the external reference flag indicates the DWG need (or not) to update foreign references.
				return IsExternalReference ? SETEXTERNAL_ON_TOOLTIP : SETEXTERNAL_OFF_TOOLTIP;
			}
        }

        /// <summary>
        /// The setting external reference flag Icon
        /// </summary>
        public string SetExternalReferenceIcon
        {
			// If PU is running on a network drive, disable the External Reference option
            get
			{
				if (!IsLocal(FileName))
				{
					return SETEXTERNAL_DISABLE_ICON;
				}
                return IsExternalReference ? SETEXTERNAL_ON_ICON : SETEXTERNAL_OFF_ICON;
			}
        }

        /// <summary>
        /// the Apply Template Button Tooltip
        /// </summary>
        public string ApplyTemplateTooltip
        {
            get { return APPLY_TEMPLATE_TOOLTIP; }
        }

        /// <summary>
        /// the Apply Template Button Icon
        /// </summary>
        public string ApplyTemplateIcon
        {
            get { return APPLY_TEMPLATE_ICON; }
        }

		/// <summary>
		/// Check if the file is on a drive that is not a network drive.
		/// </summary>
		/// <param name="filePath">the file path to check</param>
		/// <returns>true if the file's drive is found and is not a network drive</returns>
		public static Boolean IsLocal(String filePath) 
		{
			// FileInfo throws on a null, empty or malformed path. Directory is null for a root
			// path, and di.Root then throws.
			FileInfo fi = new FileInfo(filePath);
			DirectoryInfo di = fi.Directory;

			DriveInfo[] allDrives = DriveInfo.GetDrives();
			foreach (DriveInfo d in allDrives)
			{
				// The drive root is compared with the drive name by exact, case-sensitive match. A
				// path whose root matches no drive, such as a UNC path, returns false.
				if (di.Root.FullName.Equals(d.Name))
				{
					if (d.DriveType == DriveType.Network)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
        /// get the bool value if the DWG is FDO-Contained
        /// </summary>
        public bool IsFDOContained
        {
            get { return mConfiguration.IsFDOContained; }
        }

        /// <summary>
        /// get the FDO Data tooltip based on IsFDOConatined
        /// </summary>
        public string FDODataTooltip
        {
            get { return IsFDOContained ? FDODATA_YES_TOOLTIP : FDODATA_NO_TOOLTIP; }
        }

        /// <summary>
        /// get the FDO Data icon based on IsFDOContained.
        /// </summary>
        public string FDODataIcon
        {
            get { return IsFDOContained ? FDO_DATA_YES_ICON : FDO_DATA_NO_ICON; }
        }

        /// <summary>
        /// the file name property for data binding
        /// </summary>
        public string FileName
        {
            get { return mConfiguration.FileName; }
        }

        /// <summary>
        /// Gets whether this is using current connection.
        /// </summary>
        public bool UseCurrentConnection
        {
            get { return mConfiguration.UseCurrentConnection; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Set OverrideCS based on given CSName and CSWKT,
        /// </summary>
        public void SetOverrideCS(string name, string wkt)
        {
            if (mConfiguration == null) // should not be null
                return;
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(wkt))
            {
                // If both the name and the WKT are empty, the override is cleared. If either one
                // is given, a new override is stored.
                mConfiguration.CSOverride = null;
            }
            else
            {
                // This assignment raises CSOverride on the configuration, and that refreshes
                // OverrideCSName.
                mConfiguration.CSOverride = new CSOverrideConfiguration { Name = name, WKT = wkt };
            }
        }

        /// <summary>
        /// ErrorMessage
        /// </summary>
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                if (String.Equals(mErrorMessage, value, StringComparison.Ordinal))
                    return;
                mErrorMessage = value;
                FirePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// the selected state of the selection, should be  true/false/null(partial(means some not))
        /// # the shown property extracted out.
        /// </summary>
        /// <remarks>If you want to hide someLayer, simply set ShownLayer property here
        /// or Deselect the relative cell</remarks>
        public bool? IsBranchSelected
        {
            get { return mIsBranchSelected; }
            set
            {
                // A null value is stored without pushing anything to the schemas. A true or false
                // value is passed to every schema's IsShown, which then causes a recompute through
                // RefreshIsBranchSelected.
                mIsBranchSelected = value;
                if (value == null)
                    return;
                foreach (SchemaConfigurationViewModel schemaViewModel in SchemaConfigurationCollection)
                {
                    schemaViewModel.IsShown = value.Value;
                }
            }
        }

        private void RefreshIsBranchSelected()
        {
        	// "null" is mixed
        	bool? state = default(bool?);
	        foreach (SchemaConfigurationViewModel schemaViewModel in SchemaConfigurationCollection)
	        {
		        bool? branchState = schemaViewModel.IsBranchSelected;
		        if (branchState == null)
		        {
		        	state = default(bool?);
		        	break;
		        }
		        if (state == null)
		        {
		        	state = branchState;
		        }
		        else
		        {
		        	if (state!= branchState)
		        	{
		        		state = default(bool?);
			        	break;
		        	}
		        }
	        }
	        // value
	        if (mIsBranchSelected == state)
				return;
			mIsBranchSelected = state;
			FirePropertyChanged("IsBranchSelected");
        }

        #endregion
    }
}
