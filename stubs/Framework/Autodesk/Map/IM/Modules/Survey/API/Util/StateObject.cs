// Stand-in for the survey API's stored object: knows whether it is new or changed since it was stored, saves and resets.
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public abstract class StateObject : ValidationBaseProvider
    {
        /// <summary>True while the object has values that are not stored.</summary>
        public bool Changed { get; protected set; }

        /// <summary>True until the object is stored the first time.</summary>
        public bool New { get; protected set; }

        /// <summary>Stores the object; afterwards it is neither new nor changed.</summary>
        public abstract void Save();

        /// <summary>Drops the values that are not stored.</summary>
        public abstract void Reset();
    }
}
