using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Model
{
    /// <summary>
    /// Published by Repository&lt;T&gt;.Save with an entity it stores for the first time.
    /// </summary>
    public class EntityAdded<T> : CompositePresentationEvent<T>
    {
    }

    /// <summary>
    /// Published by Repository&lt;T&gt;.Save with an entity stored again under its id.
    /// </summary>
    public class EntityChanged<T> : CompositePresentationEvent<T>
    {
    }

    /// <summary>
    /// Published by Repository&lt;T&gt;.Remove with the entity removed.
    /// </summary>
    public class EntityRemoved<T> : CompositePresentationEvent<T>
    {
    }
}
