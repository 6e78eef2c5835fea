// Stand-in for the framework's validators of plot entities: a plot(-template) needs a name, a scale, a paper cover and output settings; each map place holder a capture.
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Map.IM.Plot.Data.Validation
{
    public static class ValidatorFactory
    {
        public static IAttributeValidator CreateAttributeValidator(IPlotEntity entity)
        {
            return new AttributeValidator(entity);
        }

        private sealed class AttributeValidator : IAttributeValidator
        {
            private readonly IPlotEntity entity;

            public AttributeValidator(IPlotEntity entity)
            {
                this.entity = entity;
            }

            public bool ModifiedOnly { get; set; }

            public bool AbortOnFirstError { get; set; }

            public IList<string> ValidationErrors { get; } = new List<string>();

            public void ValidateEntity()
            {
                ValidationErrors.Clear();
                var plot = entity as IPlotBase;
                if (plot != null)
                {
                    Check(!string.IsNullOrEmpty(plot.Name), "The plot has no name.");
                    Check(plot.PlotScale != null, "The plot '" + plot.Name + "' has no scale.");
                    Check(plot.PaperCover != null && plot.PaperCover.Count >= 4, "The plot '" + plot.Name + "' has no paper cover.");
                    Check(plot.PlotInfo != null, "The plot '" + plot.Name + "' has no output settings.");
                    foreach (IPlotMap map in plot.Maps)
                        CheckMap(map);
                }
                var plotMap = entity as IPlotMap;
                if (plotMap != null)
                    CheckMap(plotMap);
            }

            private void CheckMap(IPlotMap map)
            {
                Check(map.IsCaptureDefined(CaptureDefinitions.PlotCapture),
                    string.Format(CultureInfo.InvariantCulture, "The map place holder {0} has no place on the plot.", map.DrawIndex));
            }

            private void Check(bool valid, string message)
            {
                if (valid || (AbortOnFirstError && ValidationErrors.Count > 0))
                    return;
                ValidationErrors.Add(message);
            }
        }
    }
}
