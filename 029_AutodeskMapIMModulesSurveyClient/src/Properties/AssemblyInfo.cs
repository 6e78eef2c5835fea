using System.Runtime.CompilerServices;

// The tests drive the client's internal, non-WPF logic (plug-in caller, layers, update items, grids).
[assembly: InternalsVisibleTo("Tests")]
