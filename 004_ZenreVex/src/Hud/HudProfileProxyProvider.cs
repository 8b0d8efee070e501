using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Hud
{
    /// <summary>
    /// A display filter of a HUD profile, compiled once for checking hands.
    /// </summary>
    public class DisplayFilterProxy
    {
        public Filter BaseFilter;

        public CompiledFilter CompiledFilter;
    }

    /// <summary>
    /// The display filters a HUD profile's panels and cells show or hide by.
    /// </summary>
    public class HudProfileProxy
    {
        public int ProfileId;

        public List<DisplayFilterProxy> DisplayFiltersProxies = new List<DisplayFilterProxy>();
    }

    /// <summary>
    /// Compiles each HUD profile's display filters once; null for a profile that does not exist.
    /// </summary>
    public class HudProfileProxyProvider
    {
        private readonly Dictionary<int, HudProfileProxy> _proxies = new Dictionary<int, HudProfileProxy>();

        public HudProfileProxy GetProxy(int profileId)
        {
            lock (_proxies)
            {
                if (_proxies.TryGetValue(profileId, out HudProfileProxy proxy))
                    return proxy;

                HudProfile profile = profileId.GetEntity<HudProfile>();
                if (profile == null)
                    return null;

                List<StatPageItem> items = profile.Popup.GetAllStatPageItems();
                IEnumerable<int> filterIds = items.Where(x => x.DisplayOptions != null)
                    .SelectMany(x => x.DisplayOptions.FiltersToHit.Concat(x.DisplayOptions.ExcludingFilters))
                    .Concat(items.Select(x => x.Content).OfType<IHasDisplayFilters>().SelectMany(x => x.GetDisplayFiltersIds()));

                proxy = new HudProfileProxy { ProfileId = profileId };
                foreach (int filterId in filterIds.Distinct())
                {
                    Filter filter = filterId.GetEntity<Filter>();
                    if (filter != null)
                        proxy.DisplayFiltersProxies.Add(new DisplayFilterProxy { BaseFilter = filter, CompiledFilter = CompiledFilter.FromFilter(filter) });
                }

                return _proxies[profileId] = proxy;
            }
        }
    }
}
