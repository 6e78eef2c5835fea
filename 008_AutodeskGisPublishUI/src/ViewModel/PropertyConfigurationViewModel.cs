/* References
 *  ViewModel for PropertyConfigurationViewModel
 */

using System;
using System.ComponentModel;
using Autodesk.Gis.Publish.Model;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish.UI.ViewModel
{
    #region PropertyViewModel
    /// <summary>
    /// View model for <see cref="PropertyPublishConfiguration"/>
    /// </summary>
    public sealed class PropertyConfigurationViewModel : PublishReconfigurableItemViewModel
    {

        #region Private members

        private PropertyPublishConfiguration mConfiguration;

        #endregion

        #region constructors and initialization

        /// <summary>
        /// Constructs a view model to wrap a <see cref="PropertyPublishConfiguration"/>
        /// </summary>
        /// <param name="config"></param>
        public PropertyConfigurationViewModel(PropertyPublishConfiguration config)
            : base(config)
        {
            Configuration = config;
        }

        /// <summary>
        /// Does nothing in this type.
        /// </summary>
        public override void Dispose()
        {
            // no op
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PropertyConfigurationViewModel()
        {
            Dispose();
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the parent feature class view model of this property, if any
        /// </summary>
        public FeatureClassConfigurationViewModel ParentFeatureClass
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets or sets the configuration to wrap
        /// </summary>
        public PropertyPublishConfiguration Configuration
        {
            get
            {
                return mConfiguration;
            }
            set
            {
                if (mConfiguration == value)
                {
                    return;
                }

                if (mConfiguration != null)
                {
                    mConfiguration.PropertyChanged -= mConfiguration_PropertyChanged;
                }

                ConfigurationItem = value;
                mConfiguration = value;

                // The same rule for the "MapIM" schema as in the feature class view model: the
                // property is forced to shown and disabled. This dereferences
                // ParentFeatureClass.ParentSchema of the model without a null check.
                if (mConfiguration != null && mConfiguration.ParentFeatureClass.ParentSchema.OriginalName == "MapIM")
                {
                    IsShown = true;
                    IsEnabled = false;
                }
                if (mConfiguration != null)
                {
                    // ID properties are always published and can never be toggled, and the unlock
                    // logic leaves them disabled.
                    if (mConfiguration.IsIDProperty)
                    {
                        IsShown = true;
                        IsEnabled = false;
                    }
                    mConfiguration.PropertyChanged += mConfiguration_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Only IsIDProperty is re-raised, so bindings to IsIDProperty refresh when the model
        /// changes.
        /// </summary>
        void mConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyname = e.PropertyName;
            if (string.Equals(propertyname, "IsIDProperty",System.StringComparison.Ordinal))
            {
                FirePropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// Gets whether the <see cref="PropertyPublishConfiguration"/> is an ID of the parent feature class's schema
        /// </summary>
        public bool IsIDProperty
        {
            get
            {
                return mConfiguration.IsIDProperty;
            }
        }
        /// <summary>
        /// Gets or sets the value of whether the <see cref="PropertyPublishConfiguration"/> is visible for publishing
        /// <para>
        /// A <see langword="ref"/> of IsShown in <see cref="PublishReconfigurableItem"/> to indicate whether the <see cref="PublishReconfigurableItemViewModel"/>'s <see cref="PublishReconfigurableItem"/> should be visible for publishing
        /// </para>
        /// </summary>
        public override bool IsShown
        {
            get
            {
                return base.IsShown;
            }
            set
            {
                base.IsShown = value;
                // show parent feature class if this property is shown
                if (value)
                {
                    var fcConfigVM = ParentFeatureClass;
                    if (fcConfigVM != null)
                    {
                        var fcConfig = fcConfigVM.Configuration;
                        if (fcConfig != null)
                        {
                            fcConfig.IsShown = true;
                        }
                        var schemaConfigVM = fcConfigVM.ParentSchema;
                        if (schemaConfigVM != null)
                        {
                            var schemaConfig = schemaConfigVM.Configuration;
                            if (schemaConfig != null)
                            {
                                schemaConfig.IsShown = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
    #endregion

}
