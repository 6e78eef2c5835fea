// Stand-in for the feature data objects' native spatial context extent types.
public enum FdoSpatialContextExtentType
{
    FdoSpatialContextExtentType_Static,
    FdoSpatialContextExtentType_Dynamic
}
