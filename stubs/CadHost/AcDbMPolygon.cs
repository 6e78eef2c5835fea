// Stand-in for the CAD host's native multi-polygon object: only ever pointed to, never read.
public struct AcDbMPolygon
{
}
