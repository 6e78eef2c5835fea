/*
 * Converts a SpatialMaskBits value to a GwsSpatialMask.SpatialOperation with one static switch,
 * and only when the caller asks for the SDO_RELATE path. Otherwise, and for any mask without a
 * case, it returns Undefined and writes a debug line.
 */
#region

using System.Diagnostics;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Map;

#endregion

namespace Autodesk.Map.IM.MapConnector
	{
	class SpatialMaskConverter
		{
		/// <summary>
		/// Convert MapGuide Spatial Mask to OracleSpatial operation enum
		/// </summary>
		/// <param name="useSDO_RELATE">Use SDO_Relate function  (Only valid for Oracle) </param>
		/// <param name="spatialMaskBits">MapGuide Spatialmask bit</param>
		/// <returns>SDO_Relate function</returns>
		public static GwsSpatialMask.SpatialOperation Convert(bool useSDO_RELATE, SpatialMaskBits spatialMaskBits)
			{
			GwsSpatialMask.SpatialOperation sdoRelateOpType;
			// When the flag is false, the mask is never examined: the else branch returns
			// Undefined whatever spatialMaskBits holds.
			if (useSDO_RELATE)
				{
				switch (spatialMaskBits)
					{
					case SpatialMaskBits.Disjoint:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Disjoint;
						break;
					case SpatialMaskBits.Equals:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Equal;
						break;
					case SpatialMaskBits.Contains:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Contains;
						break;
					case SpatialMaskBits.Crosses:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Crosses;
						break;
					case SpatialMaskBits.Overlaps:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Overlaps;
						break;
					case SpatialMaskBits.Touching:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Touch;
						break;
					case SpatialMaskBits.Within:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Inside;
						break;
					case SpatialMaskBits.COVEREDBY:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_CoverdBY;
						break;
					case SpatialMaskBits.ANYINTERACT:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_AnyInteract;
						break;
					// OnBoundary gives the same SDO_Crosses result as Crosses, so the mapping is
					// not one-to-one and the original mask cannot be read back from the result.
					case SpatialMaskBits.OnBoundary:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.SDO_Crosses;
						break;
					// Any mask not listed above lands here and yields Undefined instead of
					// throwing; the message is written only in debug builds.
					default:
						sdoRelateOpType = GwsSpatialMask.SpatialOperation.Undefined;
						Debug.WriteLine("SpatialMaskConverter.Convert:Undefined");
						break;
					}
				}
			else //No function available
				{
				sdoRelateOpType = GwsSpatialMask.SpatialOperation.Undefined;
				Debug.WriteLine("SpatialMaskConverter.Convert:Undefined");
				}

			return sdoRelateOpType;
			}

		}
	}
