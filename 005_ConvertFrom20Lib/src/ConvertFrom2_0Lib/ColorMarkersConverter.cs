/*
 * Moves per-player color markers from old XML files into JSON files, reconciling each marker with
 * the shared color marker config. Each old file is converted, then matched against config entries
 * by id or by identical color and IsReg flag. A match lends its identity to the player's marker;
 * otherwise the marker joins the config. Player files are named from the nickname with restricted
 * characters replaced, a comma and the room abbreviation.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;

namespace ConvertFrom2_0Lib
{
    public class ColorMarkersConverter
    {
        public void ConvertColorMarkers()
        {
            DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<PlayerColorMarker>());
            RefactoredObjectConverter.ConvertAll<Old.PlayerColorMarker>(Environment.CurrentDirectory + "\\ColorMarkers", ".cm",
                oldMarker => {
                    var playerMarker = ConvertPlayerColorMarker(oldMarker);

                    // поиск id совпадения
                    var tempOldMarker = ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x =>
                        x.Id.Equals(oldMarker.ColorMarker.Id) ||
                        (x.Color == oldMarker.ColorMarker.Color && x.IsReg == oldMarker.ColorMarker.IsReg));

                    if (tempOldMarker != null)
                    {
                        playerMarker.ColorMarker.Id = tempOldMarker.Id;
                        playerMarker.ColorMarker.Color = tempOldMarker.Color;
                        playerMarker.ColorMarker.IsReg = tempOldMarker.IsReg;
                        playerMarker.ColorMarker.Description = tempOldMarker.Description;
                    }
                    else
                    {
                        // Adding to the in-memory list lets later files in the same pass match
                        // this marker, and the config is written out at once.
                        ConfigColorMarkers.I.ColorMarkers.Add(playerMarker.ColorMarker);
                        ConfigColorMarkers.I.Save();
                    }
                    new SaveLoadObjectJson().SaveObject(PathsProvider.GetAbsoluteDir<PlayerColorMarker>() + "\\" + playerMarker.Player.Nickname.ReplaceRestrictedCharsInFileName() + "," + playerMarker.Player.Room.ToAbbreviation() + PathsProvider.GetExtension<PlayerColorMarker>(), playerMarker);

                }, false, new SaveLoadObjectXML());
        }

        public PlayerColorMarker ConvertPlayerColorMarker(Old.PlayerColorMarker oldMarker)
        {
            return new PlayerColorMarker
            {
                Player = new NicknameRoom { Nickname = oldMarker.Player.Nickname, Room = oldMarker.Player.Room },
                ColorMarker = ConvertColorMarker(oldMarker.ColorMarker)
            };
        }

        public ColorMarker ConvertColorMarker(Old.ColorMarker oldMarker)
        {
            return new ColorMarker()
            {
                Color = oldMarker.Color,
                Description = oldMarker.Description,
                Id = oldMarker.Id,
                IsReg = oldMarker.IsReg
            };
        }

        public void ConvertColorMarkersConfig()
        {
        }
    }
}
