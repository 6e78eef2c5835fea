// Stand-in for the framework's structure update handler of a connection: the structure update plug-ins registered with it and their open updates.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Sys;

namespace Autodesk.Map.IM.Update
{
    public class UpdatePlugInHandler : IDisposable
    {
        private readonly TBConnection connection;

        public UpdatePlugInHandler(TBConnection connection, Workspace workspace)
        {
            this.connection = connection;
        }

        /// <summary>The structure update plug-ins of the program; none are registered unless a part adds them.</summary>
        public static IList<StructureUpdatePlugIn> Registered { get; } = new List<StructureUpdatePlugIn>();

        public IList<StructureUpdatePlugIn> AllStructureUpdatePlugIns => Registered.ToList();

        public bool HasOpenUpdates => Registered.Any(p => p.HasOpenUpdates(connection));

        /// <summary>Runs every open update without asking.</summary>
        public void PerformUpdateSilently()
        {
            foreach (StructureUpdatePlugIn plugIn in Registered.Where(p => p.HasOpenUpdates(connection)).ToList())
                plugIn.PerformUpdate(connection);
        }

        public void Dispose()
        {
        }
    }
}
