// Stand-in for the CAD host's ribbon button that runs a command: the value it was made for is kept as its user data.
namespace Autodesk.AutoCAD.Ribbon
{
    public class RibbonCommandButton
    {
        public RibbonCommandButton(object userData)
        {
            UserData = userData;
        }

        public object UserData { get; set; }
    }
}
