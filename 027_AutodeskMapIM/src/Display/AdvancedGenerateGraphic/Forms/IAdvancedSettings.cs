/*
 * Holds two settings: whether a global spatial mask is used, and which FDO spatial operation is
 * applied.
 */
using FdoOperation = OSGeo.FDO.Filter.SpatialOperations;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms
{
	internal interface IAdvancedSettings
	{
		bool UseGlobalSpatialMask { get; set; }
		FdoOperation SpatialOperation { get; set; }
	}
}
