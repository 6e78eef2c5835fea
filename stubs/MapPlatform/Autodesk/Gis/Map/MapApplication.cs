// Stand-in for the map platform's application object: its error stack and the project of the active drawing.
namespace Autodesk.Gis.Map
{
    public class MapApplication
    {
        internal MapApplication()
        {
        }

        public Utilities.ErrorStack ErrorStack { get; } = new Utilities.ErrorStack();

        /// <summary>The project of the active drawing; null when no drawing is open.</summary>
        public Project.ProjectModel ActiveProject
        {
            get
            {
                var document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                return document == null ? null : new Project.ProjectModel(document.Database);
            }
        }
    }
}
