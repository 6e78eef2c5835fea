// Stand-in for the framework's error of an invalid coordinate system set-up of the map.
namespace Autodesk.Map.IM.Map
{
    public class CurrentConfigInvalidException : MapException
    {
        public CurrentConfigInvalidException(MapInterface.InvalidConfig configurationError)
            : base("The coordinate system configuration is invalid: " + configurationError)
        {
            ConfigurationError = configurationError;
        }

        public MapInterface.InvalidConfig ConfigurationError { get; }
    }
}
