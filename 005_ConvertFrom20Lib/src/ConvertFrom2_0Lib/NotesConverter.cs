/*
 * Loads every .h2nnote file under Notes and its subfolders as XML, hands each loaded set to
 * PlayerNotesSaveLoad and deletes the file.
 */
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using System;
using System.IO;

namespace ConvertFrom2_0Lib
{
    public class NotesConverter
    {
        public static void ConvertAllNotes()
        {
            var notesDir = Environment.CurrentDirectory + "\\Notes";

            if (Directory.Exists(notesDir))
            {
                var filePaths = Directory.GetFiles(notesDir, "*.h2nnote", SearchOption.AllDirectories);

                for (int i = 0; i < filePaths.Length; i++)
                {
                    var filePath = filePaths[i];
                    var playerNotes = new SaveLoadObjectXML().TryLoadObject<PlayerNotes>(filePath);
                    if (playerNotes != null)
                    {
                        new PlayerNotesSaveLoad().SaveNotes(playerNotes);
                    }
                    // Deletion is unconditional, so a file that fails to load is discarded rather
                    // than retried on the next run.
                    File.Delete(filePath);
                }
            }
        }
    }
}
