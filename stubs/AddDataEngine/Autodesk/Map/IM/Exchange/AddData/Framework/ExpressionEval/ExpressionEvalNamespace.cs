// Stand-in for the namespace Autodesk.Map.IM.Exchange.AddData.Framework.ExpressionEval: part 024 imports it but calls none of its types.
namespace Autodesk.Map.IM.Exchange.AddData.Framework.ExpressionEval
{
    /// <summary>
    /// Holds the namespace in the stand-in assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class ExpressionEvalNamespace
    {
    }
}
