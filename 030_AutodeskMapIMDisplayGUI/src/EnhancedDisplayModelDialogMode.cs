namespace Autodesk.Map.IM.Display.GUI
{
    /// <summary>
    /// What the display model dialog is opened for; it picks the dialog's title and instruction
    /// ("CreateMode", "MainInstructionCreate", ...), and only Edit offers Apply.
    /// </summary>
    public enum EnhancedDisplayModelDialogMode
    {
        Create,
        Edit,
        Save,
        SaveAs
    }
}
