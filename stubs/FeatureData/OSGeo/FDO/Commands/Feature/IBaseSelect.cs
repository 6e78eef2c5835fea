// Stand-in for the feature data objects API's IBaseSelect: the class, filter and properties of a select.
using OSGeo.FDO.Expression;

namespace OSGeo.FDO.Commands.Feature
{
    public interface IBaseSelect : ICommand
    {
        /// <summary>The properties to read; all of the class's when empty.</summary>
        IdentifierCollection PropertyNames { get; }

        OSGeo.FDO.Filter.Filter Filter { get; set; }

        void SetFeatureClassName(string value);

        /// <summary>Sets the filter from its text.</summary>
        void SetFilter(string value);

        void Prepare();
    }
}
