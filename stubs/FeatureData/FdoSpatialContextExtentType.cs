// Stand-in for the feature data objects' native spatial context extent type: only its default value is used.
public enum FdoSpatialContextExtentType
{
}
