/*
 * Carries no data; cloning simply returns a fresh empty instance.
 */
namespace JalriVo {
    public class HandEndLive : ILiveAction {
        public ILiveAction Clone() => new HandEndLive();
    }
}
