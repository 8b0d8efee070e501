/*
 * Appends hand history text to one file per room, date and table, at
 * Directory\room\year\month\day\table.txt. Calls on one instance are serialized by a lock. When
 * the file already exists, a blank line separates the earlier hands from the new one.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class LiveHhSaver : ILiveHandsSaver
    {
        public string Directory;
        readonly Object locker = new Object();


        public void SaveLiveHh(string hh, DateTime datePlayer, string tableName, string roomName)
        {
            lock (locker)
            {
                String fileName = $@"{Directory}\{CreateFilename(hh, datePlayer, tableName, roomName)}";

                try
                {
                    DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(fileName));

                    if (File.Exists(fileName))
                        File.AppendAllText(fileName, Environment.NewLine + Environment.NewLine + hh);
                    else
                        File.AppendAllText(fileName, hh);
                }
                catch (IOException)
                {
                    // After an IO error the directory check and the write are retried once,
                    // following a 100 ms pause. A second failure propagates to the caller.
                    Task.Delay(100).Wait();
                    DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(fileName));

                    if (File.Exists(fileName))
                        File.AppendAllText(fileName, Environment.NewLine + Environment.NewLine + hh);
                    else
                        File.AppendAllText(fileName, hh);
                }
            }
        }



        private static String CreateFilename(String handHistory, DateTime datePlayer, String tablename, String roomName)
        {
            // Month and day are not zero-padded, so month 3, day 5 gives folders named 3 and 5.
            return $"{roomName}\\{datePlayer.Year}\\{datePlayer.Month}\\{datePlayer.Day}\\{tablename}.txt";
        }
    }
}
