// Stand-in for the framework's schema table: a table or view of the database, the tables a view reads, the views reading it, and the object a synonym stands for.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.DAL.Schema
{
    public interface ITable
    {
        string Name { get; }

        bool IsView { get; }

        /// <summary>Of a view: the tables and views it reads.</summary>
        ICollection<ITable> ViewTargets { get; }

        /// <summary>Whether the name stands for another table or view.</summary>
        bool IsSynonym { get; }

        /// <summary>Of a synonym: the table or view it stands for.</summary>
        ITable SynonymTarget { get; }

        /// <summary>The views that read this table or view.</summary>
        ICollection<ITable> DependentViewsAndSynonyms { get; }
    }
}
