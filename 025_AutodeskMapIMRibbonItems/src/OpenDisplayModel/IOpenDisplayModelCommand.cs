namespace Autodesk.Map.IM.RibbonItems.OpenDisplayModel
{
    /// <summary>
    /// Asks the user for the display model file to open, with a dialog or on the command line.
    /// </summary>
    internal interface IOpenDisplayModelCommand
    {
        /// <summary>The full path of the chosen file.</summary>
        string FullPathName { get; }

        /// <summary>The name of the chosen file, without its folder.</summary>
        string FileName { get; }

        /// <summary>Asks for the file; false when the user cancels or names no existing file.</summary>
        bool AskForDisplayModelFile();
    }
}
