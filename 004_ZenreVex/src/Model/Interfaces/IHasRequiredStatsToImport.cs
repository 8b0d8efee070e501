/*
 * Lets an object list the RequiredStats imported along with it.
 */
using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    public interface IHasRequiredStatsToImport
    {
        IEnumerable<RequiredStats> GetRequiredStatsToImport();
    }
}
