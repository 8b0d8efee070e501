using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace ZenreVex.Model
{
    /// <summary>
    /// Text lines describing the parameters of a filter action.
    /// </summary>
    public static class AutoDescriptionHelper
    {
        public static string GetDescription(ActionParameters par)
        {
            return par.ToString();
        }

        /// <summary>
        /// One line a parameter, "name = value", with the name given by getDescription.
        /// </summary>
        public static IEnumerable<Run> GetDescription(Dictionary<ActionParameters, double> pars, Func<ActionParameters, string> getDescription)
        {
            foreach (var par in pars)
                yield return new Run($"{getDescription(par.Key)} = {par.Value}");
        }
    }
}
