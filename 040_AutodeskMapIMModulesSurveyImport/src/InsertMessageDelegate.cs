namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Hands a message text and its placeholder values to the plug-in, which collects it and
    /// counts it toward the message threshold.
    /// </summary>
    internal delegate void InsertMessageDelegate(string message, params string[] parameters);
}
