using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Tools.DataValidation;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    /// <summary>
    /// This class shall be used as base class for all business layer classes related to Survey.
    /// It's main purpose is to pass the database connection to the business layer classes.
    /// </summary>
    public abstract class LayerBase : ValidationBaseNotify, IExposeConnection
    {
        /// <summary>
        /// Creates a new instance of this class  
        /// </summary>
        /// <param name="connection">The database connection</param>
        internal LayerBase([NotNull] TBConnection connection)
        {
            // Throws rather than relying on the NotNull annotation, which is not enforced at run
            // time.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            this.connection = connection;
        }

        /// <summary>
        /// Holds the database connection
        /// </summary>
        private readonly TBConnection connection;

        /// <summary>
        /// Gets the database connection
        /// </summary>
        [NotNull]
        public TBConnection Connection
        {
            get { return connection; }
        }

        /// <summary>
        /// Gets the database connection
        /// </summary>
        [NotNull]
        Connection IExposeConnection.Connection
        {
            // The explicit interface member returns the same connection under its base Connection
            // type.
            get { return connection; }
        }
    }
}
