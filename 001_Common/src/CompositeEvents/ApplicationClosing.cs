using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published once when the program begins to shut down.
    /// </summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}
