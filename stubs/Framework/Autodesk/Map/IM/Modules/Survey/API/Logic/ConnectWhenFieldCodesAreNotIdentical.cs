// Stand-in for the survey module's answer when two identical points have different field codes.
namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public enum ConnectWhenFieldCodesAreNotIdentical
    {
        NotIdentical = 0,
        UseFirstPoint = 1,
        UseSecondPoint = 2,
        Abort = 3
    }
}
