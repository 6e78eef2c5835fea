// Stand-in for ConnectWhenFieldCodesAreNotIdentical.
namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public enum ConnectWhenFieldCodesAreNotIdentical
    {
    }
}
