// Stand-in for the CAD host's number prompt options.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptDoubleOptions
    {
        private double defaultValue;

        public PromptDoubleOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public bool AllowNone { get; set; }

        /// <summary>The value an empty answer gives; setting it turns <see cref="UseDefaultValue"/> on.</summary>
        public double DefaultValue
        {
            get { return defaultValue; }
            set
            {
                defaultValue = value;
                UseDefaultValue = true;
            }
        }

        public bool UseDefaultValue { get; set; }
    }
}
