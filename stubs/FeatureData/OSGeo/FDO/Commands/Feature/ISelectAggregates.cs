// Stand-in for the feature data objects API's ISelectAggregates: reads (distinct) property values of one class.
using OSGeo.FDO.Expression;

namespace OSGeo.FDO.Commands.Feature
{
    public interface ISelectAggregates : ICommand
    {
        bool Distinct { get; set; }

        IdentifierCollection PropertyNames { get; }

        void SetFeatureClassName(string value);

        void SetFilter(string value);

        IDataReader Execute();
    }
}
