// Stand-in for the feature data objects API's ISelectAggregates: reads (distinct) property values of one class, or values computed over it.
namespace OSGeo.FDO.Commands.Feature
{
    public interface ISelectAggregates : IBaseSelect
    {
        bool Distinct { get; set; }

        IDataReader Execute();
    }
}
