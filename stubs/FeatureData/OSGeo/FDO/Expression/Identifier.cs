// Stand-in for the feature data objects API's identifier: the name of a property.
using System.Linq;

namespace OSGeo.FDO.Expression
{
    public class Identifier : Expression
    {
        public Identifier(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>The name; quoted when it is not a plain word.</summary>
        public override string ToString()
        {
            bool plain = Name.Length > 0 && !char.IsDigit(Name[0]) && Name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ':');
            return plain ? Name : "\"" + Name.Replace("\"", "\"\"") + "\"";
        }
    }
}
