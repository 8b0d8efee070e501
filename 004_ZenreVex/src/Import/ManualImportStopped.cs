using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published when an import the user started by hand ends, stopped or completed.
    /// </summary>
    public class ManualImportStopped : CompositePresentationEvent<object>
    {
    }
}
