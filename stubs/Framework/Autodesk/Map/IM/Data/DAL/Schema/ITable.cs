// Stand-in for the framework's schema table: a table or view of the database, and the tables a view reads.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.DAL.Schema
{
    public interface ITable
    {
        string Name { get; }

        bool IsView { get; }

        /// <summary>Of a view: the tables and views it reads.</summary>
        ICollection<ITable> ViewTargets { get; }
    }
}
