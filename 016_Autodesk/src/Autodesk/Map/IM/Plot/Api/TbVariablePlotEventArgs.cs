using System.Collections.Generic;
using System.ComponentModel;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Data of the event raised before the title block variables of a plot are written: handlers may change
	///   the variables, or set Cancel to write none.
	/// </summary>
	public class TbVariablePlotEventArgs : CancelEventArgs
	{
		public TbVariablePlotEventArgs( IDictionary<string, string> variables )
		{
			Variables = variables;
		}

		/// <summary>The variables to be written, by name.</summary>
		public IDictionary<string, string> Variables { get; private set; }
	}
}
