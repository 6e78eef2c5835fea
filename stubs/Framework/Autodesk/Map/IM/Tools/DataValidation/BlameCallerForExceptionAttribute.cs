// Stand-in for the framework's marker that a member's exception of the given type is the caller's fault.
using System;

namespace Autodesk.Map.IM.Tools.DataValidation
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class BlameCallerForExceptionAttribute : Attribute
    {
        public BlameCallerForExceptionAttribute(Type exceptionType)
        {
            ExceptionType = exceptionType;
        }

        public Type ExceptionType { get; }
    }
}
