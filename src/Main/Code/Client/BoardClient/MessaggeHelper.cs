/*
 * Runs a mailbox message through the procedure helper according to its concrete type, and deletes
 * a message on the server before lowering the mailbox checker's polling delay.
 */
using System;
using BoardSharedStructures;
using BoardBaseClasses;
using BoardUtilities.Globalization;

namespace BoardClientLibrary
{
	public static class MessaggeHelper
	{
		public static void ExecuteMessage(MailboxMessage message)
		{
			var procMessage = message as CheckpointedProcedureMessage;
			if (procMessage != null)
			{
				ProcedureHelper.ExecuteCheckpointedProcedure(procMessage);
				return;
			}

			var frozenMessage = message as FrozenProcedureMessage;
			if (frozenMessage != null)
			{
				ProcedureHelper.ExecuteFrozenProcedure(frozenMessage, true);
				return;
			}

			// Any other message type, including null (both casts then yield null), ends here with
			// a client exception.
			throw new BoardClientException(Localize.Me("Cannot execute this message."), ExceptionTypeEnum.Client);
		}

		public static void DeleteMessage(Guid id)
		{
			BoardServerInterface.BoardServerInterface.DeleteMessage(id);			
			BoardMailboxChecker.Current.PollingDelay = 1;
		}
	}
}
