using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   The native block behind the host connector's view change listening: it holds the handle of the
	///   managed callback that every view change of an open drawing calls.
	/// </summary>
	internal struct EditorReactor
	{
		/// <summary>The GC handle (as a pointer) of the callback delegate.</summary>
		internal IntPtr Callback;
	}
}
