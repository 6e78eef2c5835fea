// Stand-in for the feature data objects command that lists a connection's spatial contexts.
namespace OSGeo.FDO.Commands.SpatialContext
{
    public interface IGetSpatialContexts : ICommand
    {
        ISpatialContextReader Execute();
    }
}
