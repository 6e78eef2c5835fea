// Stand-in for the framework's attributes of a connection property.
namespace Autodesk.Map.IM.Data.Provider
{
    public class ConnectionPropertyAttributes
    {
        public ConnectionPropertyAttributes(bool userIdentificator)
        {
            UserIdentificator = userIdentificator;
        }

        /// <summary>Whether the property's value is the name users know the database by.</summary>
        public bool UserIdentificator { get; }
    }
}
