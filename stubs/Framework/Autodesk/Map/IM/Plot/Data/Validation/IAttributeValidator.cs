// Stand-in for the framework's validator of a plot entity's attribute values.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Plot.Data.Validation
{
    public interface IAttributeValidator
    {
        /// <summary>Whether only changed attributes are checked.</summary>
        bool ModifiedOnly { get; set; }

        /// <summary>Whether checking stops at the first error.</summary>
        bool AbortOnFirstError { get; set; }

        void ValidateEntity();

        /// <summary>The messages of the errors found by the last check.</summary>
        IList<string> ValidationErrors { get; }
    }
}
