/*
 * Declares one factory method that returns an IMapEditor for a map interface, an AutoCAD document
 * and a transformation.
 */
#region

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.CoordinateSystem.API;

#endregion

namespace Autodesk.Map.IM.MapConnector.MapEditor
	{
	public interface IMapEditorProvider
		{
		IMapEditor GetEditor(MapGWSInterface caller, Document doc,
		                     ITransformation transformable);
		}
	}
