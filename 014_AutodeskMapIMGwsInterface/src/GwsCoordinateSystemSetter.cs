/*
 * Internal class whose protected constructor lets only derived types create instances.
 */
namespace Autodesk.Map.IM.GwsInterface
{
  internal class GwsCoordinateSystemSetter
  {
    protected GwsCoordinateSystemSetter()
    {
    }
  }
}
