/*
 * Runs every data conversion in a fixed sequence: filter groups, filters, HUD profiles, popups,
 * fonts, configs, color markers and notes.
 */
using Common;
using System;

namespace ConvertFrom2_0Lib
{
    public class MainConverter
    {
        public void Convert()
        {
            new FilterGroupsConverter().ConvertFilterGroups();
            FilterConverter.ConvertFilters();
            new PopupConverter().ConvertHudProfiles();
            new PopupConverter().ConvertPopups();
            new TemplatesConverter().ConvertFonts();
            // Configs go before color markers so the converted marker config exists when player
            // markers are matched against it.
            ConvertConfig();
            new ColorMarkersConverter().ConvertColorMarkers();
            NotesConverter.ConvertAllNotes();
        }

        public void ConvertConfig()
        {
            // Bet sizing is read with protobuf, while the other configs fall back to the XML
            // loader.
            ConfigConverter.ConvertConfig<ConvertFrom2_0Lib.Old.ConfigBetSizing, ZenreVex.Config.ConfigBetSizing>("\\Config\\betSizing.cg", new SaveLoadObjectProto());
            ConfigConverter.ConvertConfig<ConvertFrom2_0Lib.Old.ConfigBoardGroups, ZenreVex.Config.ConfigBoardGroups>("\\Config\\boardGroups.cg");
            ConfigConverter.ConvertConfig<ConvertFrom2_0Lib.Old.ConfigPostflopDiagramGroups, ZenreVex.Config.ConfigPostflopDiagram>("\\Config\\postflopGroups.cg");
            ConfigConverter.ConvertConfigColorMarkers();
        }
    }
}
