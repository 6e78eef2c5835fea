// Stand-in for the CAD host's InfoCenter settings: balloon display and the help search locations, held in memory.
namespace Autodesk.Internal.InfoCenter
{
    public class Configuration
    {
        internal Configuration() { }

        public bool IsEnabledBalloon { get; set; } = true;

        /// <summary>Seconds a balloon stays up.</summary>
        public int BalloonDisplayPeriod { get; set; } = 5;

        public ConfigurationUnitCollection SearchLocationCollection { get; } = new ConfigurationUnitCollection();
    }
}
