using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item holding several filters, of which the selected ones are cloned or edited.
    /// </summary>
    public interface IMultipleFiltersContainer
    {
        List<int> GetSelectedFilterIds();
    }
}
