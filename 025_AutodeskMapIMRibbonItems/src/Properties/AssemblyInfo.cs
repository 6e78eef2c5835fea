using System.Runtime.CompilerServices;

// The tests drive the ribbon items' internal, non-WPF logic (UI services, command line open and save).
[assembly: InternalsVisibleTo("Tests")]
