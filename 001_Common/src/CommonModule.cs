using Microsoft.Practices.Prism.Events;

namespace Common
{
    public class CommonModule
    {
        /// <summary>
        /// Makes the host's event aggregator the one Workflow hands out; without one, Workflow
        /// keeps its own.
        /// </summary>
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            if (eventAggregator != null)
                Workflow.EventAggregator = eventAggregator;
        }
    }
}
