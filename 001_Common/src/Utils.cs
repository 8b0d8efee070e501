/*
 * Gives the path of the current user's Documents folder.
 */
using System;

namespace Common
{
    public static class Utils
    {
        public static string MyDocumentsPath => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
}
