/*
 * Exception subclass that carries only a message, passed to the base.
 */
using System;

namespace Autodesk.Map.IM.Map.GWS.DataConnect
{
    public class DataConnectException : Exception
    {
        /// <summary>
        /// Internal, so other assemblies can catch this type but not create it.
        /// </summary>
        internal DataConnectException(string message) : base(message)
        {
        }
    }
}
