using System.Collections.Generic;

namespace Common
{
    public static class IdHelper
    {
        /// <summary>
        /// The smallest positive id that the list does not hold.
        /// </summary>
        public static int GenerateUniqueShortId(List<int> ids)
        {
            var used = new HashSet<int>(ids);
            var id = 1;
            while (used.Contains(id))
                id++;
            return id;
        }
    }
}
