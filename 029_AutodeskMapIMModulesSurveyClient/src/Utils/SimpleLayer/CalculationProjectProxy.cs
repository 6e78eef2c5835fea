using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>The name of a calculation project while the rename dialog edits it.</summary>
    public class CalculationProjectProxy : NameProxy
    {
        public CalculationProjectProxy(SurveyCalculationProject target)
            : base(target.Name, name =>
            {
                target.Name = name;
                target.Save();
            })
        {
        }
    }
}
