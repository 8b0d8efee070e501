/*
 * Counts of objects written to the pack, one for each kind.
 */
namespace LockConfig
{
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
        public int ExpressionStatsLocked;
    }
}
