/*
 * Adds the default Omaha game types to the user's configuration unless any Omaha game type is
 * already there, then saves the configuration.
 */
using System;
using ZenreVex;
using ZenreVex.Model;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex
{
    public class Update3_2_1_208 : IUpdateStartupHandler
    {
        public string Version => "3.2.1.208";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnUpdatedFirstRun()
        {
            if (ConfigGameTypes.I.GameTypes.Any(x=>x.GameType.IsOmaha))
                return;

            foreach (var newOmahaGameType in new ConfigGameTypes().Default().GameTypes.Where(x=>x.GameType.IsOmaha))
            {
                // The id list is rebuilt on every pass, so each new id is also unique against ids
                // added earlier in this loop.
                newOmahaGameType.Id = IdHelper.GenerateUniqueShortId(ConfigGameTypes.I.GameTypes.Select(x=>x.Id).ToList());
                ConfigGameTypes.I.GameTypes.Add(newOmahaGameType);
            }

            ConfigGameTypes.I.Save();
        }
    }
}
