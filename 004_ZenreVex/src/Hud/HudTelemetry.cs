/*
 * Counts the user's HUD profiles and popup profiles, as text, for the closing telemetry event.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What the closing event tells of the user's HUDs.
    /// </summary>
    public static class HudTelemetry
    {
        public static Dictionary<string, string> GetProperties()
        {
            // A missing repository counts as zero, so the event is still sent.
            return new Dictionary<string, string>
            {
                { "Hud profiles count", (Workflow.Get<Repository<HudProfile>>()?.ListObjects.Count ?? 0).ToString() },
                { "Popup profiles count", (Workflow.Get<Repository<PopupProfile>>()?.ListObjects.Count ?? 0).ToString() }
            };
        }
    }
}
