using System;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Services;
using log4net;

namespace Autodesk.Map.IM.CommandRegistry.AutoCAD
{
	/// <summary>
	/// Entry points that the host invokes for registered commands; both look up the running command
	/// name and hand it on to the shared command dispatcher.
	/// </summary>
	internal static class CadCommandCallbacks
	{
		/// <summary>
		///     Call back for commands that should run asynchronously
		/// </summary>
		public static void AsyncronusCall()
		{
			// The command name comes from the active document, so the callback has to run while
			// the host still reports that command as in progress.
			string running = Commands.CommandAdapter.GetCommandInProgress();
			if (String.IsNullOrEmpty(running))
			{
				// A callback without a running command cannot be mapped to a registered command,
				// so it fails rather than run nothing.
				throw new InvalidOperationException("Active Document has no running Command");
			}
			// The true flag selects asynchronous execution; the synchronous callback passes false.
			Commands.ExecuteCommand(running, true);
		}

		/// <summary>
		///     Call back for commands that should run syncronously
		/// </summary>
		public static void SyncronusCall()
		{
			// This follows the same lookup as the asynchronous callback; only the execution flag
			// differs.
			string running = Commands.CommandAdapter.GetCommandInProgress();
			if (String.IsNullOrEmpty(running))
			{
				throw new InvalidOperationException("Active Document has no running Command");
			}
			Commands.ExecuteCommand(running, false);
		}
	}
}
