using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published when the user starts an import by hand (from folders or files).
    /// </summary>
    public class ManualImportStarted : CompositePresentationEvent<object>
    {
    }
}
