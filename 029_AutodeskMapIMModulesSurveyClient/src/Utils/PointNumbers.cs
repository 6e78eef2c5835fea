using System.Linq;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    /// <summary>
    /// The numbers of points a distribution shows: how many there are, how many are chosen, and of
    /// those how many are written new and how many update an earlier distribution.
    /// </summary>
    internal class PointNumbers
    {
        internal PointNumbers(SurveyDistributions distributions)
        {
            Total = distributions.Count;
            Selected = distributions.Count(d => d.Distribute);
            Insert = distributions.Count(d => d.Distribute && !d.IsDistributed);
            Update = distributions.Count(d => d.Distribute && d.IsDistributed);
        }

        public int Total { get; }

        public int Selected { get; }

        public int Insert { get; }

        public int Update { get; }
    }
}
