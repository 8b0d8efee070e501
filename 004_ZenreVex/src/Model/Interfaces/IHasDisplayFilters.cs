/*
 * Lets an object report the ids of the filters it displays.
 */
using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    public interface IHasDisplayFilters
    {
        IEnumerable<int> GetDisplayFiltersIds();
    }
}
