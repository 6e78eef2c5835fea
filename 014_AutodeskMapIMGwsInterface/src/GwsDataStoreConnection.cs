using System;
using JetBrains.Annotations;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.GwsInterface
{
    /// <summary>DataStore connection for GWS. 
    /// Wraps an instance of <see cref="ConnectionIdentifier" />.</summary>
    /// <seealso cref="ConnectionIdentifier" />
    public class GwsDataStoreConnection
    {
        /// <summary>
        /// Assigned only in the constructors, and both reject null, so Identifier never returns
        /// null.
        /// </summary>
        private ConnectionIdentifier identifier;

        /// <summary>Initializes a new instance of the <see cref="GwsDataStoreConnection" /> 
        /// class.</summary>
        /// <param name="connection">The data store connection.</param>
        /// <exception cref="System.ArgumentNullException">connection</exception>
        /// <seealso cref="Autodesk.Map.IM.Data.TBConnection" />
        public GwsDataStoreConnection(TBConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            // Only the identifier is kept. This wrapper holds no reference to the TBConnection
            // itself.
            identifier = connection.Identifier;
        }

        /// <summary>Initializes a new instance of the <see cref="GwsDataStoreConnection" />
        /// class.</summary>
        /// <param name="identifier">The identifier.</param>
        /// <exception cref="System.ArgumentNullException">identifier</exception>
        /// <seealso cref="ConnectionIdentifier" />
        public GwsDataStoreConnection(ConnectionIdentifier identifier)
        {
            if (identifier == null)
                throw new ArgumentNullException("identifier");

            this.identifier = identifier;
        }

        /// <summary>Gets the connection identifier.</summary>
        /// <value>The identifier.</value>
        [NotNull]
        public ConnectionIdentifier Identifier
        {
            get { return identifier; }
        }

        /// <summary>Determines whether the specified <see cref="GwsDataStoreConnection" /> is equal to this
        /// instance. Delegate method to <see cref="ConnectionIdentifier.Equals(object)" />.</summary>
        /// <param name="other">The other.</param>
        /// <returns>True if the specified <see cref="GwsDataStoreConnection" /> is equal to
        /// this instance; otherwise, false.</returns>
        public virtual bool Equals(GwsDataStoreConnection other)
        {
            // other == this calls the overloaded operator below, not reference equality, so two
            // wrappers with equal identifiers are equal. A null other is unequal.
            return (null != other && other == this);
        }

        /// <summary>Determines whether the specified <see cref="System.Object" />, is equal to this
        /// instance. Delegate method to <see cref="Equals(GwsDataStoreConnection)" /></summary>
        /// <param name="object">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>True if the specified <see cref="System.Object" /> is equal to this instance;
        /// otherwise, false.</returns>
        public override bool Equals(object @object)
        {
            // Any object that is not a GwsDataStoreConnection becomes null through 'as', so the
            // result is false.
            return Equals(@object as GwsDataStoreConnection);
        }

        /// <summary>Returns a hash code for this instance, taken from the identifier.</summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            return identifier.GetHashCode();
        }

        /// <summary>Determine whether an object is equal to this by common properties.</summary>
        /// <param name="lhs">The left-hand argument.</param>
        /// <param name="rhs">The right-hand argument.</param>
        public static bool operator == (
            GwsDataStoreConnection lhs, GwsDataStoreConnection rhs)
        {
            var bBothAreNull = ReferenceEquals(null, lhs);
            // True when exactly one side is null.
            var bUnequal = (ReferenceEquals(null, rhs) ^ bBothAreNull);

            // Both sides null count as equal.
            if (bBothAreNull && (ReferenceEquals(null, rhs)))
                return true;
            if (bUnequal)
                return false;

            // Both sides are non-null here, so Identifier can be read safely.
            return lhs.Identifier.Equals(rhs.Identifier);
        }
        
        /// <summary>Determine whether the objects are not equal.</summary>
        /// <param name="lhs">The left-hand argument.</param>
        /// <param name="rhs">The right-hand argument.</param>
        public static bool operator != (
            GwsDataStoreConnection lhs, GwsDataStoreConnection rhs)
        {
            // Defined through ==, so == and != always give opposite results.
            return !(lhs == rhs);
        }
    }
}
