// Stand-in for the map application services of the host: the project of the active drawing.
using Autodesk.Gis.Map.Project;

namespace Autodesk.Gis.Map
{
    public sealed class HostMapApplicationServices
    {
        private HostMapApplicationServices()
        {
        }

        public static HostMapApplicationServices Application { get; } = new HostMapApplicationServices();

        /// <summary>The project of the active drawing.</summary>
        public ProjectModel ActiveProject => new ProjectModel(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
    }
}
