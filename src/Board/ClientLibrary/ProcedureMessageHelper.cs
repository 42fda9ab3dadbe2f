using System;
using System.Threading;
using System.Windows.Threading;
using BoardBaseClasses;
using BoardSharedStructures;
using System.Diagnostics.CodeAnalysis;
using BoardServerInterface;
using BoardUtilities;
using Procedures;

namespace BoardClientLibrary
{
	public static class ProcedureHelper
	{
        public static void ExecuteNewDataDictionary(NewDataDictionaryMessage pm)
        {
            var lockTaken = false;
            try
            {
                Monitor.Enter(BoardContext.DDLock, ref lockTaken);

                try
                {
                    MessaggeHelper.DeleteMessage(pm.Guid);
                    BoardContext.Current.RemoveDataDictionary(pm.DbName);
                    BoardContext.Current.GetDataDictionary(pm.DbName);
                }
                catch
                {
                    //do nothing as the OpenExistingMarshaledDataDictionary() methdos could thorow an exception, for example if no entries are present
                    //in the server
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(BoardContext.DDLock);
                }
            }
        }

        private delegate void InvokeDelegate();
        private delegate void InvokeGuidDelegate(Guid id);

        private static void CloseProcedureRunningWindow(Guid id)
        {
            BoardContext.Current.CloseProcedureRunningWindow();
        }

        private static void ShutdownIfAllowed()
        {
            ClientProcedureRunner.ShutdownIfAllowed();
        }

		public static void ExecuteCurrentProcedureStopped(CurrentProcedureStoppedMessage pm)
		{
			try
			{
				MessaggeHelper.DeleteMessage(pm.Guid);

                if (BoardContext.Current.ProcedureRunnersContext.ProceduresRunningOnServer > 0)
                {
                    BoardContext.Current.ProcedureRunnersContext.ProceduresRunningOnServer--;
                    BoardContext.Current.NotifyProcedureRunners();

                    //check if there is something to shutdownIfAllowedIfNeeded
                    BoardContext.Current.UIDispatcher.Invoke(DispatcherPriority.Normal, new InvokeDelegate(ShutdownIfAllowed));
                }

        		BoardContext.Current.UIDispatcher.Invoke(DispatcherPriority.Normal, new InvokeGuidDelegate(CloseProcedureRunningWindow), pm.Guid);
			}
			catch
			{
				//do nothing as the thread might get lost because of a connection error or because the user shutdown the client
			}
		}

        public static void ExecuteCheckpointedProcedure(CheckpointedProcedureMessage cpm)
        {
            try
            {
                string result = BoardServerInterface.BoardServerInterface.GetCheckpointProcedure(cpm.ContextID);
				if (result != null)
                {
                    ExecuteProcedure(result, true); 
                }
                MessaggeHelper.DeleteMessage(cpm.Guid);
            }
            catch
            {
                //do nothing as the thread might get lost because of a connection error or because the user shutdown the client
            }
        }

		public static void ExecuteFrozenProcedure(FrozenProcedureMessage fpm,bool reopenCapsuleAndScreen)
		{
			try
			{
				string result = BoardServerInterface.BoardServerInterface.GetFrozenProcedure(fpm.ContextID);
				if (result != null)
				{
					BoardContext.Current.UIDispatcher.Invoke(DispatcherPriority.Normal, new InvokeGuidDelegate(CloseProcedureRunningWindow), fpm.Guid);
					BoardServerInterface.BoardServerInterface.DeleteFrozenProcedure(fpm.ContextID); 
					ExecuteProcedure(result,reopenCapsuleAndScreen);
				}
				MessaggeHelper.DeleteMessage(fpm.Guid);
			}
			catch
			{
				//do nothing as the thread might get lost because of a connection error or because the user shutdown the client
			}
		}

		private static void ExecuteProcedure(string result,bool reopenCapsuleAndScreen)
		{  
			if (!String.IsNullOrEmpty(result))
			{
				var frozenContext = SerializationHelper.DeserializeProcedureContextFromString(result);
				frozenContext.ResetGuid();
                ClientProcedureRunner.RunFrozenProcedure(frozenContext, reopenCapsuleAndScreen);
			}
		}
	}
}
