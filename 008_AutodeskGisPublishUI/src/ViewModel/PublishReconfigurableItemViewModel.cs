using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish.UI.ViewModel
{
    /// <summary>
    /// The base class to be bind on TreeView/TreeGrid node. A reconfigure item is a PublishConfigurationItem and it can be renamed.
    /// </summary>
    public abstract class PublishReconfigurableItemViewModel : AbstractViewModel
    {
        #region Members

        /// <summary>
        /// Of the configuration's property changes, only these names are forwarded as is, apart
        /// from IsShown, which has its own handling.
        /// </summary>
        private static List<string> mPropertyToInvoke = new List<string>
        {
            "Name",
            "OriginalName"
        };

        private PublishReconfigurableItem mConfiguration;
        private bool mIsEnabled;
        private bool mIsNameEditable;
        private string mErrorMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Create an reconfigure item with the original name CSV.
        /// </summary>
        protected PublishReconfigurableItemViewModel(string originalName)
            : this(new PublishReconfigurableItem(originalName))
        {
        }

        /// <summary>
        /// Create an reconfigure item with the original name CSV.
        /// </summary>
        protected PublishReconfigurableItemViewModel(PublishReconfigurableItem config)
        {
            ConfigurationItem = config;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// To release resource this object held.
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// The destructor
        /// </summary>
        ~PublishReconfigurableItemViewModel()
        {
            Dispose();
        }

        #endregion

        #region Own Properties

        /// <summary>
        /// The configuration item binded to this control.
        /// </summary>
        protected PublishReconfigurableItem ConfigurationItem
        {
            get
            {
                return mConfiguration;
            }
            set
            {
                if (mConfiguration == value)
                    return;

                if (mConfiguration != null)
                {
                    // First, unregister the config first.
                    mConfiguration.PropertyChanged -= mConfiguration_PropertyChanged;
                    mConfiguration.RenameCancelled -= mConfiguration_RenameCancelled;
                }

                mConfiguration = value;
                // A null configuration disables the item, so the name can no longer be edited.
                IsEnabled = (mConfiguration != null);

                if (mConfiguration != null)
                {
                    mConfiguration.PropertyChanged += mConfiguration_PropertyChanged;
                    mConfiguration.RenameCancelled += mConfiguration_RenameCancelled;
                }
            }
        }

        private void mConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            if (String.Equals("IsShown", name, StringComparison.Ordinal))
            {
                FirePropertyChanged(name);
                // The name can be edited only while the item is both enabled and shown, so hiding
                // an item locks renaming.
                IsNameEditable = mIsEnabled && mConfiguration.IsShown;
                return;
            }
            if (String.Equals("Name", name, StringComparison.Ordinal))
            {
                // A successful rename clears any earlier cancel reason before Name is forwarded.
                ErrorMessage = String.Empty;
            }
            if (mPropertyToInvoke.Contains(name) == false)
                return;
            FirePropertyChanged(name);
        }
        private void mConfiguration_RenameCancelled(object sender, RenameCancelledEventArgs e)
        {
            // A rename rejected by the configuration shows its reason here instead of throwing to
            // the binding.
            ErrorMessage = e.CancelReason;
        }

        /// <summary>
        /// Gets or sets whether or not this control is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
                if (mIsEnabled == value)
                    return;
                mIsEnabled = value;
                FirePropertyChanged("IsEnabled");
                IsNameEditable = mIsEnabled && mConfiguration != null && mConfiguration.IsShown;
            }
        }

        /// <summary>
        /// gets whether the <see cref="Name"/> property is editable.
        /// </summary>
        /// <remarks>
        /// It's calculated by config.shown and IsEnabled property.
        /// </remarks>
        public bool IsNameEditable
        {
            get { return mIsNameEditable; }
            private set
            {
                if (mIsNameEditable == value)
                    return;
                mIsNameEditable = value;
                FirePropertyChanged("IsNameEditable");
            }
        }

        /// <summary>
        /// Name is TwoWay binding in XAML.
        /// </summary>
        /// <remarks>
        /// This is the editable name.
        /// </remarks>
        public virtual string Name
        {
            get { return mConfiguration.Name; }
            set
            {
                // Setting the same value is ignored even when the item is locked. Only a real
                // change to a locked name throws.
                if (String.Equals(mConfiguration.Name, value, StringComparison.Ordinal))
                    return;
                if (!mIsNameEditable)
                    throw new InvalidOperationException(Resources.PublishReconfigurableItemViewModel_Locked);
                mConfiguration.Name = value;
            }
        }

        /// <summary>
        /// Original name
        /// </summary>
        public string OriginalName
        {
            get { return mConfiguration.OriginalName; }
        }

        /// <summary>
        /// Handles IsShown property, which indicates whether or not an item should be shown.
        /// </summary>
        public virtual bool IsShown
        {
            get { return mConfiguration.IsShown; }
            set
            {
                if (mConfiguration.IsShown == value)
                    return;
                // Show or hide is controlled only by IsEnabled, not by IsNameEditable.
                if (!mIsEnabled)
                    throw new InvalidOperationException(Resources.PublishReconfigurableItemViewModel_Locked);
                mConfiguration.IsShown = value;
            }
        }

        /// <summary>
        /// The error message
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

        #endregion
    }
}
