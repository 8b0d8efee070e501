using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Model
{
    /// <summary>
    /// Published by Repository&lt;T&gt;.Save with an entity it stores for the first time.
    /// </summary>
    public class EntityAdded<T> : CompositePresentationEvent<T>
    {
    }
}
