/*
 * Generic list of viewed entities in which re-adding an entity removes its existing entry and
 * appends it, so the most recent is last.
 */
using ZenreVex.Common;
using System.Collections.Generic;

namespace ZenreVex.FilterEditor
{
    public class ViewedMultiEntitiesProvider<T>
    {
        public List<T> ViewedEntities;

        private void VeiwedFilters_SelectedItemChanged(T objectModel)
        {
            ViewedEntities.RemoveIfExists(objectModel);
            ViewedEntities.Add(objectModel);
        }
    }
}
