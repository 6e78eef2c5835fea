using Autodesk.Map.IM.Exchange.AddData.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// The progress display of an exchange: its title and description, the bars of the current task and of the whole
    /// exchange, and the cancelling of the exchange.
    /// </summary>
    public class ProgressDisplayContext : ContextBase
    {
        private string _title;
        private string _description;

        public ProgressDisplayContext(AddDataManager manager)
        {
            Manager = manager;
        }

        public AddDataManager Manager { get; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyChange("Title");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyChange("Description");
            }
        }

        public ProgressBarContext SubTaskContext { get; } = new ProgressBarContext();

        public ProgressBarContext OverallContext { get; } = new ProgressBarContext();

        /// <summary>While the exchange runs and has not been cancelled.</summary>
        public bool CanBeCancelled
        {
            get { return Manager != null && !Manager.IsCancelled; }
        }

        public void CancelDataExchange()
        {
            if (Manager != null)
            {
                Manager.Cancel();
            }
            NotifyChange("CanBeCancelled");
        }
    }
}
