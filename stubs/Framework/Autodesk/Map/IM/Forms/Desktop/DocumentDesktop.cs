// Stand-in for the framework's document desktop: its switch and add-on fly-ins, one switch fly-in active.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DocumentDesktop
    {
        public FlyInContainer SwitchFlyIns { get; } = new FlyInContainer();

        public FlyInContainer AddOnFlyIns { get; } = new FlyInContainer();

        public FlyIn ActiveSwitchFlyIn { get; private set; }

        public void ActivateSwitchFlyin(FlyIn flyIn)
        {
            if (ActiveSwitchFlyIn != null) ActiveSwitchFlyIn.Visible = false;
            ActiveSwitchFlyIn = flyIn;
            flyIn.Visible = true;
        }

        public void MakeAddOnFlyInVisible(FlyIn flyIn)
        {
            flyIn.Visible = true;
        }
    }
}
