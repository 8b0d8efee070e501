/*
 * Builds names for PostgreSQL server log files under the working directory's logs folder, and
 * deletes old ones.
 */
using System;
using System.IO;
using System.Linq;


namespace ZenreVex
{
	public class DatabaseLogFilesHelper
	{
		public static string GetLogFileName()
		{
			// Slashes and colons in the short date-time stamp become underscores, because neither
			// is allowed in Windows file names.
			return string.Format("{0}\\logs\\pgsqllog_{1}.txt", Environment.CurrentDirectory, DateTime.Now.ToString("g").Replace("/", "_").Replace(":", "_"));
		}

		public static void RemoverExpiredLogFiles()
		{
			var logDir = string.Format("{0}\\logs", Environment.CurrentDirectory);
			if (!Directory.Exists(logDir))
			{
				return;
			}
			
			// Searches subfolders too, and deletes matching files created more than two days ago.
			Directory.GetFiles(logDir, "*", SearchOption.AllDirectories)
				.Where(x => x.Contains("pgsqllog_"))
				.Where(file => new FileInfo(file).CreationTime < DateTime.Now.AddDays(-2))
				.ToList().ForEach(File.Delete);
		}
	}
}
