/*
 * Tests that locking a configuration writes the chosen filters into a folder named after the pack,
 * encrypted with AES under the pack key and IV, and that the repository reads such files back. The
 * first test runs with the working directory moved into a fresh temp root, because the pack folder
 * is looked up under that directory. The second uses a repository bound to a temp folder and
 * damages a locked file in place. Both tests delete their temp folders in finally blocks, and the
 * first restores the working directory before it deletes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Common;
using LockConfig;
using ProtoBuf;
using Xunit;
using ZenreVex;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace CalsaLia.Tests
{
    public class LockConfigTests
    {
        /// <summary>
        /// A user filter that already limits the big blinds and a base filter: only the user
        /// filter goes into the pack, encrypted, stamped with the pack and the pack's limit; loaded
        /// back, it counts a hand at that limit (0.25) and not one above it (1.00).
        /// </summary>
        [Fact]
        public void LockConfig_WritesUserFilterEncryptedIntoPack()
        {
            // A fresh folder for each run under the temp path; everything the test writes lives
            // below it, so the finally block can remove it all in one recursive delete.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string oldDir = Environment.CurrentDirectory;
            // LockConfig's output is read below from the working directory, so the test switches
            // it into the temp root before any path is resolved.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(root, "work")).FullName;
            try
            {
                // Protobuf metadata for the model types is loaded before the first save or
                // deserialize.
                ModelModule.LoadProtoMetadata();
                // The stat, HUD and popup profile folders are created but left empty; their locked
                // counts are asserted to sum to zero.
                Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<ExpressionStat>());
                Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<HudProfile>());
                Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<PopupProfile>());
                string filterDir = PathsProvider.GetAbsoluteDir<Filter>();
                var userFilter = new Filter {Id = 1, Name = "3bet"};
                // The user filter has its own limit of 50 big blinds, which the pack's 0.25 has to
                // replace in the locked copy.
                userFilter.HandOptions[HandOptionParameters.MaxBb] = 50;
                new SaveLoadObjectProto().SaveObject(Path.Combine(filterDir, "user" + PathsProvider.GetExtension<Filter>()), userFilter);
                new SaveLoadObjectProto().SaveObject(Path.Combine(filterDir, "base" + PathsProvider.GetExtension<Filter>()), new Filter {Id = 2, IsBase = true});

                LockConfigResult result = LockConfigHelper.LockConfig(new LockConfigOptions {PackId = "7", PackName = "Pro", MaxBb = 0.25});

                // The pack folder's name is built from the options as PackName[PackId], here
                // Pro[7]; the search is recursive, so a file in any subfolder would also be
                // counted.
                string[] files = Directory.GetFiles(Environment.CurrentDirectory + "\\Pro[7]", "*", SearchOption.AllDirectories);
                Assert.Single(files);
                Assert.EndsWith("user" + PathsProvider.GetExtensionLocked<Filter>(), files[0]);
                byte[] encrypted = File.ReadAllBytes(files[0]);
                // Aes.Create defaults to CBC with PKCS7 padding, so the whole file decrypts in one
                // TransformFinalBlock call with the pack's key and IV, and the plaintext is the
                // protobuf form of the filter.
                using (var aes = Aes.Create())
                using (var decryptor = aes.CreateDecryptor(PacksProvider.Key, PacksProvider.IV))
                {
                    Filter locked = Serializer.Deserialize<Filter>(new MemoryStream(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length)));
                    Assert.Equal(1, locked.Id);
                    Assert.Equal("3bet", locked.Name);
                    Assert.Equal("7", locked.PackId);
                    Assert.Equal("Pro", locked.PackName);
                    // 0.25 here, not the 50 saved in the source filter.
                    Assert.Equal(0.25, locked.HandOptions[HandOptionParameters.MaxBb]);
                }
                Assert.Equal(1, result.FiltersLocked);
                Assert.Equal(0, result.ExpressionStatsLocked + result.HudProfilesLocked + result.PopupProfilesLocked);

                // With the pack folder as the working directory, a repository built without a
                // folder loads the pack's locked files, so this exercises the repository's own
                // decrypting load rather than the manual decryption above.
                Environment.CurrentDirectory = Path.Combine(Environment.CurrentDirectory, "Pro[7]");
                Filter filter = new Repository<Filter>().Load().GetById(1);
                var micro = new Hand {BBAmount = 0.25};
                var low = new Hand {BBAmount = 1};
                // Only the hand-level options are checked; a big blind equal to the limit passes,
                // so the bound is inclusive.
                Assert.True(FilterChecker.HitsHandOptions(filter, micro, new PlayerInHand(micro)));
                Assert.False(FilterChecker.HitsHandOptions(filter, low, new PlayerInHand(low)));
            }
            finally
            {
                // Restored first, since root contains the working directory and is deleted
                // recursively right after.
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// A locked file whose first block is damaged is skipped; the folder's other files load.
        /// </summary>
        [Fact]
        public void Repository_SkipsDamagedLockedFile()
        {
            // The folder isn't created here; the repository's Save writes into it, as the file
            // read below shows.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                ModelModule.LoadProtoMetadata();
                var filters = new Repository<Filter>(dir);
                // IsLocked makes this filter save under the locked extension, in a file named by
                // its Id.
                filters.Save(new Filter {Id = 1, Name = "3bet against a steal", IsLocked = true, PackId = "7", PackName = "Pro"});
                filters.Save(new Filter {Id = 2, Name = "own"});
                string locked = Path.Combine(dir, "1" + PathsProvider.GetExtensionLocked<Filter>());
                byte[] data = File.ReadAllBytes(locked);
                // Zeroing the first 16 bytes wipes the first AES block, so this file no longer
                // loads as a filter.
                Array.Clear(data, 0, 16);
                File.WriteAllBytes(locked, data);

                // A new repository over the same folder is used, so nothing held from the saves
                // can hide the damage; only the unlocked "own" filter remains.
                Assert.Equal("own", Assert.Single(new Repository<Filter>(dir).Load().ListObjects).Name);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
