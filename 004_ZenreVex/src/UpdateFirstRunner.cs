/*
 * Runs an update handler's first-run code once per version, recording the version in ConfigUpdates
 * only after the handler returns.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex;
using ZenreVex.Common;

namespace ZenreVex
{
	public class UpdateFirstRunner
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Run(IUpdateStartupHandler updateStartupHandler)
		{
			while (true)
			{
				if (ConfigUpdates.I.IsRunned(updateStartupHandler.Version))
					break;

				LogSessions.Main.EnterMethod($"On {updateStartupHandler.Version} first startup");
				updateStartupHandler.OnUpdatedFirstRun();
				// If the handler throws, the version stays unrecorded and the handler runs again
				// on a later Run call.
				ConfigUpdates.I.OnRunned(updateStartupHandler.Version);
				LogSessions.Main.LeaveMethod($"On {updateStartupHandler.Version} first startup");
				break;
			}
		}
	}
}
