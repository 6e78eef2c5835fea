using System;
using System.Diagnostics;
using Autodesk.Map.IM.Data;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Denotes basic information about a feature
    /// </summary>
    [DebuggerDisplay("{FeatureClass.Name} ({FeatureID}), Modified: {Modified}")]
    internal class FeatureInfo : IEquatable<long>, IEquatable<FeatureInfo>
    {
        #region Property

        /// <summary>
        /// The Feature ID of the modified feature (DC_FID)
        /// </summary>
        public long FeatureID { get; private set; }

        /// <summary>
        /// The Feature class of the modified feature
        /// </summary>
        public FeatureClass FeatureClass { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the feature was modified during the bulk operation
        /// </summary>
        /// <value><see langword="true"/> if the item was modified, otherwise <see langword="false"/>.</value>
        public bool Modified { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureInfo"/> class
        /// </summary>
        /// <param name="feature">Topobase feature for this info instance</param>
        public FeatureInfo(Feature feature) : this(feature.FID, feature.FeatureClass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureInfo"/> class
        /// </summary>
        /// <param name="featureID">The feature ID of the modified feature</param>
        /// <param name="featureClass">The feature class of the modified feature</param>
        public FeatureInfo(long featureID, FeatureClass featureClass)
        {
            FeatureID = featureID;
            FeatureClass = featureClass;
        }


        #region IEquatable<long> Implementation

        /// <summary>
        /// Accepts another FeatureInfo or a boxed long. A long matches on feature id alone, so
        /// features of different classes with the same id both equal that long.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (obj is FeatureInfo)
            {
                FeatureInfo fInfo = (FeatureInfo)obj;
                return Equals(fInfo);
            }

            if (obj is long)
            {
                long fInfo = (long)obj;
                return Equals(fInfo);
            }

            // Any other type falls back to reference equality, which cannot hold here, so the
            // result is false.
            return base.Equals(obj);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; <see langword="false"/> otherwise.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(long other)
        {
            // Ignores the feature class; only the id is compared.
            return FeatureID == other;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; <see langword="false"/> otherwise.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(FeatureInfo other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            // Both feature id and class ID must match. FeatureClass must be non-null on both
            // instances, or this throws.
            return FeatureID == other.FeatureID && FeatureClass.ID == other.FeatureClass.ID;
        }

        #endregion
    }

    /// <summary>
    /// Provides extension methods for collections of <see cref="FeatureInfo"/> objects
    /// </summary>
    internal static class FeatureInfoExtensionMethods
    {
        /// <summary>
        /// Tries to get a feature with matching feature id.
        /// </summary>
        /// <typeparam name="T">Type derived from <see cref="FeatureInfo"/></typeparam>
        /// <param name="source">Derived <see cref="FeatureInfo"/> objects to search for requested feature id</param>
        /// <param name="fid">Feature id to search for</param>
        /// <param name="featureInfo">Feature info with matching <paramref name="fid"/> or null</param>
        /// <returns>Index of matching object or -1 if no match found</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
        public static int TryGet<T>([NotNull] this System.Collections.Generic.IEnumerable<T> source, long fid, out T featureInfo) where T : FeatureInfo
        {
            // Linear scan that matches on feature id only, ignoring the class. The returned index
            // is zero-based in enumeration order, and the first duplicate wins: ids 5, 7, 7
            // searched for 7 give index 1. With no match, the out value is null and the result is
            // -1.
            if (ReferenceEquals(null, source))
            {
                throw new ArgumentNullException("source");
            }

            int index = -1;

            foreach (T current in source)
            {
                ++index;

                if (current.Equals(fid))
                {
                    featureInfo = current;
                    return index;
                }
            }

            featureInfo = null;
            return -1;
        }
    }
}
