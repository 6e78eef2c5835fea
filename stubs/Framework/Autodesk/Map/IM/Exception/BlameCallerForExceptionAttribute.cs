// Stand-in for the framework's exception-blame marker: names the exceptions of a member that are the caller's fault.
using System;

namespace Autodesk.Map.IM.Exception
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class BlameCallerForExceptionAttribute : Attribute
    {
        public BlameCallerForExceptionAttribute(Type exceptionType)
        {
        }

        /// <summary>True when exceptions derived from the type count too.</summary>
        public bool MatchInheriting { get; set; }
    }
}
