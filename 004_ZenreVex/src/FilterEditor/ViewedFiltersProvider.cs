/*
 * Keeps one static list of filter view models that were selected in the items pool. Each selection
 * removes the filter's existing entry and appends it again, so the most recently selected filter
 * is always last.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Collections.Generic;

namespace ZenreVex.FilterEditor
{
    public class ViewedFiltersProvider
    {
        public static List<FilterViewModel> ViewedFilters;

        /// <summary>
        /// The subscription is made once, when the type is first used.
        /// </summary>
        static ViewedFiltersProvider()
        {
            ViewedFilters = new List<FilterViewModel>();

            Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<FilterViewModel>>().Subscribe(VeiwedFilters_SelectedItemChanged);
        }

        static void VeiwedFilters_SelectedItemChanged(FilterViewModel e)
        {
            ViewedFilters.RemoveIfExists(e);
            ViewedFilters.Add(e);
        }
    }
}
