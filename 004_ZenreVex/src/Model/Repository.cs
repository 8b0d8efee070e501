using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Model
{
    /// <summary>
    /// The entities of one type; the program reaches it through Workflow.Get&lt;Repository&lt;T&gt;&gt;().
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        public List<T> ListObjects { get; } = new List<T>();

        /// <summary>
        /// Null when no entity has this id.
        /// </summary>
        public T GetById(int id)
        {
            return ListObjects.FirstOrDefault(x => x.Id == id);
        }
    }
}
