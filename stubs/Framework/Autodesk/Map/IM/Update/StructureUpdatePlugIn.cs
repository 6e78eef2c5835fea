// Stand-in for the framework's structure update plug-in: the data model module it updates, and where it is available.
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Update
{
    public abstract class StructureUpdatePlugIn
    {
        /// <summary>The code of the data model module the plug-in updates.</summary>
        public abstract string DataModelCode { get; }

        /// <summary>The module's display text; empty when the plug-in gives none.</summary>
        public virtual string DataModelCodeText => string.Empty;

        /// <summary>Whether the module can be installed in the database.</summary>
        public virtual bool IsModuleAvailable(ConnectionIdentifier identifier) => true;

        /// <summary>Whether the connection's database lacks updates of the module.</summary>
        public abstract bool HasOpenUpdates(Data.TBConnection connection);

        public abstract void PerformUpdate(Data.TBConnection connection);
    }
}
