using System.Diagnostics;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Denotes information about a feature which might be changed during a bulk operation
    /// </summary>
    [DebuggerDisplay("{FeatureClass.Name} ({FeatureID}), Modified: {Modified}, Operation: {ModificationType}, Canceled: {OperationCanceled}")]
    internal class BulkFeatureModificationInfo : FeatureInfo
    {
        #region Property

        /// <summary>
        /// Gets or sets a value indicating whether the handing out of the operation was canceled
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if the operation was canceled, otherwise <see langword="false"/>.
        /// </value>
        public bool OperationCanceled { get; set; }

        /// <summary>
        /// Gets or sets the exception thrown during the processing of the operation
        /// </summary>
        public System.Exception Exception { get; set; }

        /// <summary>
        /// Gets or sets the data container to carry out the operation
        /// </summary>
        public Autodesk.Map.IM.Events.IDataContainer DataContainer { get; set; }

        /// <summary>
        /// Gets or sets the type of modification
        /// </summary>
        public FeatureServiceListener.UpdateType ModificationType { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BulkFeatureModificationInfo"/> class
        /// </summary>
        /// <param name="feature">Topobase feature for this info instance</param>
        public BulkFeatureModificationInfo(Feature feature) : this(feature.FID, feature.FeatureClass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BulkFeatureModificationInfo"/> class
        /// </summary>
        /// <param name="featureID">The feature ID of the modified feature</param>
        /// <param name="featureClass">The feature class of the modified feature</param>
        public BulkFeatureModificationInfo(long featureID, FeatureClass featureClass) : base(featureID, featureClass)
        {
        }
    }
}
