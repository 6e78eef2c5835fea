// Stand-in for the framework's topic: a named group of feature classes with a caption for display.
namespace Autodesk.Map.IM.Data
{
    public class Topic
    {
        public Topic(string name, string caption)
        {
            Name = name;
            Caption = caption;
        }

        public string Name { get; }

        public string Caption { get; }
    }
}
