// Stand-in for the framework's validating object base: an object is valid while it reports no error.
namespace Autodesk.Map.IM.Tools.DataValidation
{
    public abstract class ValidationBase
    {
        /// <summary>The text of what fails validation, or null when nothing does.</summary>
        public virtual string Error
        {
            get { return null; }
        }

        public bool IsValid
        {
            get { return string.IsNullOrEmpty(Error); }
        }
    }
}
