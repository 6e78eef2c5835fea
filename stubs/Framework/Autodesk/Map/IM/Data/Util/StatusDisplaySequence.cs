// Stand-in for the framework's sequence of sub-tasks on one status display: each task's progress fills its weighted share of the outer range.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.Util
{
    public class StatusDisplaySequence : IStatusDisplay
    {
        private readonly IStatusDisplay outer;
        private readonly List<double> weights = new List<double>();
        private int task = -1;
        private int value;

        public StatusDisplaySequence(IStatusDisplay outer)
        {
            this.outer = outer;
        }

        public StatusDisplaySequence(IStatusDisplay outer, double[] weights)
            : this(outer)
        {
            this.weights.AddRange(weights);
        }

        public void AddTask(double weight)
        {
            weights.Add(weight);
        }

        /// <summary>Starts the next task: its range is 0..100 until set otherwise.</summary>
        public void NextTask()
        {
            task++;
            Minimum = 0;
            Maximum = 100;
            Value = 0;
        }

        public string Status
        {
            get { return outer.Status; }
            set { outer.Status = value; }
        }

        public int Minimum { get; set; }

        public int Maximum { get; set; } = 100;

        public int UpdateInterval { get; set; } = 1;

        public bool CancelRequested => outer.CancelRequested;

        /// <summary>The current task's progress; the outer display shows the done tasks' weight plus this share.</summary>
        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                double total = weights.Sum();
                if (task < 0 || task >= weights.Count || total <= 0) return;
                double span = Maximum - Minimum;
                double fraction = span > 0 ? (value - Minimum) / span : 1;
                double done = weights.Take(task).Sum() + weights[task] * System.Math.Max(0, System.Math.Min(1, fraction));
                outer.Value = outer.Minimum + (int)((outer.Maximum - outer.Minimum) * done / total);
            }
        }
    }
}
