/*
 * Stores alias notes as one protobuf file per alias id in a folder under My Documents. Reads go
 * straight to the file, and writes are serialized through a private lock.
 */
using Common;
using ZenreVex.DataModel;
using System;
using System.IO;

namespace ZenreVex.Database
{
    public class AliasNotesSaveLoad : IItemLoader<int, PlayerNotes>
    {
        readonly object locker = new object();
        readonly string NotesPath = Path.Combine(new[] { Utils.MyDocumentsPath, "CalsaLia", "Alias Notes" });
        readonly string FileExtension = Paths.GetBinaryFileExt;

        public PlayerNotes LoadItem(int aliasId)
        {
            return new SaveLoadObjectProto().TryLoadObject<PlayerNotes>(GetPath(aliasId));
        }

        public void SaveNotes(int aliasId, PlayerNotes notes)
        {
            lock (locker)
            {
                new SaveLoadObjectProto().SaveObject(GetPath(aliasId), notes);
            }
        }

        public String GetPath(int aliasId)
        {
            // For alias 42 this gives NotesPath followed by "//42" and the binary extension; the
            // id alone tells the files apart.
            return String.Format("{0}//{1}{2}", NotesPath, aliasId, FileExtension);
        }
    }
}
