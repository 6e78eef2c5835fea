// Stand-in for the framework's digitize service that styles the sketch after a map layer (no part calls members of its own).
namespace Autodesk.Map.IM.Map.MapServices.DigitizeService
{
    public interface IAdvancedDigitizeService : IDigitizeService
    {
    }
}
