using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    public interface IHasFiltersToImport
    {
        /// <summary>
        /// Ids of the filters to import with the object; importedItemdsIds holds the ids already
        /// imported.
        /// </summary>
        IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds);
    }
}
