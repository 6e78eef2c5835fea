// Stand-in for the framework's registry of form controls: which control implements a control type that form dialogs place.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Forms
{
    public class FrmControlRegistry
    {
        private readonly Dictionary<Type, Type> controls = new Dictionary<Type, Type>();

        private FrmControlRegistry()
        {
        }

        public static FrmControlRegistry Instance { get; } = new FrmControlRegistry();

        public bool IsRegisteredControlType(Type controlType) => controls.ContainsKey(controlType);

        /// <summary>Registers the implementation of the control type; a type registered already throws.</summary>
        public void RegisterControlType(Type controlType, Type implementationType)
        {
            if (controls.ContainsKey(controlType))
                throw new ArgumentException("The control type " + controlType.FullName + " is registered already.", nameof(controlType));
            controls.Add(controlType, implementationType);
        }

        /// <summary>The implementation registered for the control type; null when none is.</summary>
        public Type GetImplementation(Type controlType)
        {
            Type implementation;
            return controls.TryGetValue(controlType, out implementation) ? implementation : null;
        }
    }
}
