/*
 * Builds a pack folder named after the pack under the current directory and copies filters,
 * expression stats, HUD profiles and popup profiles into it. For each kind, it scans that kind's
 * absolute directory recursively for its extension and loads every file. It skips base objects,
 * already locked objects and repeated ids, then stamps the rest with the pack id, pack name and
 * the chosen option flags. Filters and stats are serialized and encrypted under the locked
 * extension. HUD and popup profiles are encrypted only when RemoveIfNotPurchased is set; otherwise
 * they are saved through the normal saver. The number of objects written for each kind comes back
 * in a LockConfigResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ClientServerCommon;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace LockConfig
{
    public class LockConfigHelper
    {

        /// <summary>
        /// Runs the four passes in a fixed order, and each pass writes into its own subfolder of
        /// the pack folder. Counts cover only objects actually written, not skipped ones.
        /// </summary>
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // For example, PackName "Pro" and PackId "42" give "<current dir>\Pro[42]".
            string inputDir = string.Format("{0}\\{1}[{2}]", Environment.CurrentDirectory, options.PackName, options.PackId);
            // Clearing the folder first keeps files from an earlier run of the same pack out of
            // this output.
            DirectoryHelper.DeleteIfExists(inputDir);

            // Each output directory is the pack folder joined directly with that kind's relative
            // directory, so the source layout is mirrored inside the pack.
            string outputDir = string.Format("{0}{1}", inputDir, PathsProvider.GetRelativeDir<Filter>());
            string outputDir2 = string.Format("{0}{1}", inputDir, PathsProvider.GetRelativeDir<ExpressionStat>());
            string outputDir3 = string.Format("{0}{1}", inputDir, PathsProvider.GetRelativeDir<HudProfile>());
            string outputDir4 = string.Format("{0}{1}", inputDir, PathsProvider.GetRelativeDir<PopupProfile>());
            // Only the filter root is created here; the directories for the other kinds are
            // created as each file is written.
            DirectoryHelper.CreateIfNotExists(outputDir);

            // Runs before any object is loaded by the passes below.
            ModelModule.LoadProtoMetadata();

            int filtersLocked = 0;
            // Ids already written; when two files share an id, the one returned first by GetFiles
            // wins.
            HashSet<int> ids = new HashSet<int>();
            string[] filterPaths = System.IO.Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), "*" + PathsProvider.GetExtension<Filter>(), System.IO.SearchOption.AllDirectories);
            for (int index = 0; index < filterPaths.Length; index++)
            {
                string filterPath = filterPaths[index];
                // A fresh loader per file; a null result means the file is skipped without
                // counting.
                Filter filter = new SaveLoadObjectProto().LoadObject<Filter>(filterPath);
                if (filter != null)
                {
                    // Base and already locked filters are left out of the pack entirely.
                    if (filter.IsBase || filter.IsLocked || ids.Contains(filter.Id))
                        continue;
                    filter.PackId = options.PackId;
                    filter.PackName = options.PackName;

                    // Hand limits are added only when supplied; a null option leaves the filter's
                    // hand options as loaded.
                    if (options.MaxBb != null)
                    {
                        filter.HandOptions.AddOrSet(HandOptionParameters.MaxBb, options.MaxBb.Value);
                    }

                    if (options.MaxBuyIn != null)
                    {
                        filter.HandOptions.AddOrSet(HandOptionParameters.MaxBuyIn, options.MaxBuyIn.Value);
                    }

                    // These flags are only ever set to true here, never cleared, so a filter
                    // already hidden stays hidden.
                    if (options.HideAutoDescriptions)
                    {
                        filter.IsAutoDescriptionHidden = true;
                    }
                    if (options.HideFiltersInEditor)
                    {
                        filter.IsHiddenInEditor = true;
                    }

                    string newPath = GetEncryptedFileName<Filter>(filterPath, outputDir);

                    DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newPath));

                    // The filter is serialized to proto bytes, then encrypted with the pack key
                    // and IV before writing.
                    File.WriteAllBytes(newPath, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filter), PacksProvider.Key, PacksProvider.IV));
                    
                    ids.Add(filter.Id);
                    filtersLocked++;
                }
            }

            // Unlike the other passes there is no separate counter; the size of this list is
            // returned as the stat count.
            List<int> ids2 = new List<int>();
            string[] statPaths = System.IO.Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), "*" + PathsProvider.GetExtension<ExpressionStat>(), System.IO.SearchOption.AllDirectories);
            for (int index = 0; index < statPaths.Length; index++)
            {
                string statPath = statPaths[index];
                ExpressionStat stat = new SaveLoadObjectProto().LoadObject<ExpressionStat>(statPath);
                if (stat == null || stat.IsBase || stat.IsLocked || ids2.Contains(stat.Id))
                    continue;
                stat.PackId = options.PackId;
                stat.PackName = options.PackName;
                // This option mirrors HideFiltersInEditor, so stats are hidden exactly when
                // filters are.
                if (options.HideExpressionStatsInEditor)
                {
                    stat.IsHiddenInEditor = true;
                }

                string newPath = GetEncryptedFileName<ExpressionStat>(statPath, outputDir2);

                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newPath));

                File.WriteAllBytes(newPath, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(stat), PacksProvider.Key, PacksProvider.IV));

                ids2.Add(stat.Id);
            }

            HashSet<int> ids3 = new HashSet<int>();
            int hudProfilesLocked = 0;
            string[] hudProfilePaths = System.IO.Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), "*" + PathsProvider.GetExtension<HudProfile>(), System.IO.SearchOption.AllDirectories);
            for (int index = 0; index < hudProfilePaths.Length; index++)
            {
                string path = hudProfilePaths[index];
                HudProfile profile = new SaveLoadObjectProto().LoadObject<HudProfile>(path);
                if (profile == null || profile.IsBase || profile.IsLocked ||
                    ids3.Contains(profile.Id))
                    continue;
                profile.PackId = options.PackId;
                profile.PackName = options.PackName;
                // Hiding the whole profile takes precedence; display options are hidden per cell
                // and stat page item only when the profile itself stays visible.
                if (options.HideHudsPopupsInEditor)
                {
                    profile.IsHiddenInEditor = true;
                }
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    profile.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    profile.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                // The path keeps its structure below the source root; the extension changes only
                // in the RemoveIfNotPurchased branch.
                string newPath = path.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), outputDir3);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newPath));

                // Only this branch marks the profile for removal and writes it encrypted under the
                // locked extension.
                if (options.RemoveIfNotPurchased)
                {
                    profile.ShouldBeRemovedIfNotPurchased = true;
                    newPath = newPath.Replace(PathsProvider.GetExtension<HudProfile>(), PathsProvider.GetExtensionLocked<HudProfile>());
                    
                    
                    File.WriteAllBytes(newPath, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(profile), PacksProvider.Key, PacksProvider.IV));
                }
                else
                {
                    // Otherwise the profile is saved through the normal saver under its original
                    // extension, and its removal flag is left as loaded.
                    new SaveLoadObjectProto().SaveObject(newPath, profile);
                }

                ids3.Add(profile.Id);
                hudProfilesLocked++;
            }

            // Same steps as the HUD pass, applied to popup profiles and their own directories.
            HashSet<int> ids4 = new HashSet<int>();
            int popupProfilesLocked = 0;
            string[] popupPaths = System.IO.Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), "*" + PathsProvider.GetExtension<PopupProfile>(), System.IO.SearchOption.AllDirectories);
            for (int index = 0; index < popupPaths.Length; index++)
            {
                string path = popupPaths[index];
                PopupProfile profile = new SaveLoadObjectProto().LoadObject<PopupProfile>(path);
                if (profile == null || profile.IsBase || profile.IsLocked ||
                    ids4.Contains(profile.Id))
                    continue;
                profile.PackId = options.PackId;
                profile.PackName = options.PackName;
                if (options.HideHudsPopupsInEditor)
                {
                    profile.IsHiddenInEditor = true;
                }
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    profile.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    profile.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }
                string newPath = path.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), outputDir4);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(newPath));

                if (options.RemoveIfNotPurchased)
                {
                    profile.ShouldBeRemovedIfNotPurchased = true;
                    newPath = newPath.Replace(PathsProvider.GetExtension<PopupProfile>(),
                        PathsProvider.GetExtensionLocked<PopupProfile>());

                    File.WriteAllBytes(newPath,
                        SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(profile), PacksProvider.Key,
                            PacksProvider.IV));
                }
                else
                {
                    new SaveLoadObjectProto().SaveObject(newPath, profile);
                }

                ids4.Add(profile.Id);
                popupProfilesLocked++;
            }




            // Expression stats are counted from the id list, while the other kinds use their
            // running counters.
            return new LockConfigResult()
            {
                FiltersLocked = filtersLocked,
                HudProfilesLocked = hudProfilesLocked,
                PopupProfilesLocked = popupProfilesLocked,
                ExpressionStatsLocked = ids2.Count,
            };
        }

        /// <summary>
        /// Maps a source file to its pack path. For example, "&lt;abs dir&gt;\a\b" + ext becomes
        /// "&lt;outputDir&gt;\a\b" + locked ext, where abs dir, ext and locked ext are the values
        /// PathsProvider gives for T.
        /// </summary>
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity
        {
            return initialFileName.Replace(PathsProvider.GetAbsoluteDir<T>(), outputDir).Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
        }
    }
}
