/*
 * Settings for one pack build: its identity, optional hand limits, and flags for what to hide or
 * mark.
 */
namespace LockConfig
{
    public class LockConfigOptions
    {
        public string PackId;
        public string PackName;
        public double? MaxBb;
        public double? MaxBuyIn;
        public bool HideHudsPopupsInEditor;
        public bool HideFiltersInEditor;
        public bool HideDisplayOptionsInHudEditor;
        /// <summary>
        /// Has no storage of its own and always returns HideFiltersInEditor.
        /// </summary>
        public bool HideExpressionStatsInEditor
        {
            get { return HideFiltersInEditor; }
        }
        public bool HideAutoDescriptions;
        public bool RemoveIfNotPurchased;
    }
}
