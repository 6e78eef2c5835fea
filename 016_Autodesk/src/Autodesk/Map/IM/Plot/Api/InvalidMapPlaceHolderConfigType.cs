using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   The parts of a map place holder's configuration that are invalid; combinable.
	/// </summary>
	[Flags]
	public enum InvalidMapPlaceHolderConfigType
	{
		Geometry = 1,
		Scale = 2,
		InsertionPoint = 16,
		DisplayModelMap = 32
	}
}
