// Stand-in for the framework's interface of objects whose validation errors a page shows.
using System.Collections.Generic;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Tools.DataValidation.BusinessClassBase
{
    public interface IValidationRuleProvider
    {
        bool AllValidationErrors { get; set; }

        ICollection<ValidationError> ValidationErrors { get; }
    }
}
