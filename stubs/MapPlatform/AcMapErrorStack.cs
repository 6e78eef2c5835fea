// Stand-in for the map platform's native error stack: messages pushed by the map's commands, shown on the command line.
using System.Collections.Generic;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

public static class AcMapErrorStack
{
    private static readonly List<KeyValuePair<AcMap.EErrType, string>> entries = new List<KeyValuePair<AcMap.EErrType, string>>();

    /// <summary>The pushed messages, oldest first.</summary>
    public static IList<KeyValuePair<AcMap.EErrType, string>> Entries => entries.AsReadOnly();

    public static void Push(string message, AcMap.EErrType type)
    {
        entries.Add(new KeyValuePair<AcMap.EErrType, string>(type, message));
    }

    public static void Clear()
    {
        entries.Clear();
    }

    /// <summary>Shows the stack under the title (the console host prints it), newest first, then empties it.</summary>
    public static void Show(string title)
    {
        var editor = CoreApplication.DocumentManager.MdiActiveDocument?.Editor;
        var text = new System.Text.StringBuilder("\n" + title + ":");
        for (int i = entries.Count - 1; i >= 0; i--)
            text.Append("\n  " + (entries[i].Key == AcMap.EErrType.kErrWarning ? "Warning: " : "Error: ") + entries[i].Value);
        if (editor != null) editor.WriteMessage(text.ToString());
        else global::CadHost.Host.Out.Write(text.ToString());
        entries.Clear();
    }
}
