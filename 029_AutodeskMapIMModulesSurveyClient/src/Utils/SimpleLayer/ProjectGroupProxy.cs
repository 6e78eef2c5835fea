using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>The name of a project group while the rename dialog edits it.</summary>
    public class ProjectGroupProxy : NameProxy
    {
        public ProjectGroupProxy(SurveyProjectGroup target)
            : base(target.Name, name =>
            {
                target.Name = name;
                target.Save();
            })
        {
        }
    }
}
