// Stand-in for the framework's connection property: a named value of a connection identifier, with its attributes.
namespace Autodesk.Map.IM.Data.Provider
{
    public class ConnectionProperty
    {
        public ConnectionProperty(string name, string value, bool userIdentificator)
        {
            Name = name;
            Value = value;
            Attributes = new ConnectionPropertyAttributes(userIdentificator);
        }

        public string Name { get; }

        public string Value { get; }

        public ConnectionPropertyAttributes Attributes { get; }
    }
}
