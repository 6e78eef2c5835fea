// Stand-in for the map platform's note that a connection parameter of a plug-in changed.
using System;

namespace Autodesk.Gis.Map.DataConnect.Plugins
{
    public class ParameterValueChangedEventArgs : EventArgs
    {
        public ParameterValueChangedEventArgs(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; }
    }
}
