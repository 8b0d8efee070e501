/*
 * Turns an old config file into its new type, saves the result and deletes the old file, logging
 * any failure and returning a default result instead.
 */
using Common;
using ConvertFrom2_0Lib.Old;
using ZenreVex.Config;
using System;
using System.IO;

namespace ConvertFrom2_0Lib
{
    public class ConfigConverter
    {
        public static TNew ConvertConfig<TOld, TNew>(string relativePath, ISaveLoadObjectService iLoadObjectService = null) where TOld: IOldConvert<TNew>
            where TNew : SingleFileObject<TNew>, new()
        {
            try
            {
                // Paths are plain concatenations, so relativePath must begin with a backslash. A
                // missing file, as after a finished run, yields the default.
                if (!File.Exists(Environment.CurrentDirectory + relativePath)) return default(TNew);
                var loadService = iLoadObjectService ?? new SaveLoadObjectXML();
                var oldConfigColorMarkers = loadService.LoadObject<TOld>(Environment.CurrentDirectory + relativePath);
                var config = oldConfigColorMarkers.Convert();
                config.Save();
                // Removal comes after Save, so an exception during loading, conversion or saving
                // leaves the old file in place for another attempt.
                FileHelper.RemoveIfExists(Environment.CurrentDirectory + relativePath);
                return config;
            }
            catch (Exception ex)
            {
                Logger.Main.LogException(string.Format("Error when convert {0} to {1} from \n{2}", typeof(TOld), typeof(TNew), relativePath), ex);
                return default(TNew);
            }
        }

        public static ZenreVex.Config.ConfigColorMarkers ConvertConfigColorMarkers()
        {
            return ConvertConfig<Old.ConfigColorMarkers, ZenreVex.Config.ConfigColorMarkers>("\\Config\\colorMarkers.cg");
        }
    }
}
