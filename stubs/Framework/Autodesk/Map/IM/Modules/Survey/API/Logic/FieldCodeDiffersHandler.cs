// Stand-in for the survey module's question what to do when two points found identical have different field codes.
namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public delegate ConnectWhenFieldCodesAreNotIdentical FieldCodeDiffersHandler(long fidFirst, string identifierFirst, string fieldCodeFirst,
                                                                                long fidSecond, string identifierSecond, string fieldCodeSecond);
}
