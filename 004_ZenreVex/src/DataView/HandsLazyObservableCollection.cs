/*
 * Loads each Hand on demand from the database by its integer id.
 */
using ZenreVex.Common.Infrastructure;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class HandsLazyObservableCollection : LazyObservableCollection<int, Hand>
	{
		public override Hand LoadItem(int handId)
		{
			return HandsFromDatabaseProvider.GetHand(handId);
		}
	}
}
