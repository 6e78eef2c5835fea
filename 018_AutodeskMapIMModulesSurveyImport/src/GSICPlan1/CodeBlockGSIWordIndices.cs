namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// Words of a CPlan1 code block line (word 41) that say what the block describes.
    /// </summary>
    public enum CodeBlockGSIWordIndices
    {
        recordType = 42,
        codeType = 43
    }
}
