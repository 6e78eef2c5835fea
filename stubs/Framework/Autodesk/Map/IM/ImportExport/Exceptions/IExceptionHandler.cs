// Stand-in for the framework's exception handler: turns the exceptions it knows into messages, shown at once or gathered.
using System.Collections.Generic;

namespace Autodesk.Map.IM.ImportExport.Exceptions
{
    public interface IExceptionHandler
    {
        /// <summary>True when the handler (or one of its chain) knew the exception and reported it.</summary>
        bool Handle(System.Exception exception);

        /// <summary>Whether messages are shown at once; when false they are gathered in <see cref="Errors"/>.</summary>
        bool DirectOutput { get; set; }

        /// <summary>The messages gathered while <see cref="DirectOutput"/> was false.</summary>
        IList<string> Errors { get; }
    }
}
