/*
 * Keeps a client-side record of server locks on database manager resources, design screens and
 * procedures, and keeps those locks alive. Each Add call asks the server for a lock through a
 * refresh action. Only if that succeeds does it record the item in one of three dictionaries,
 * keyed by database name or capsule path. The first recorded item starts a background worker,
 * which re-sends every held lock every fifteen minutes. Remove calls release the server lock and
 * drop the entry; the worker is stopped once all three dictionaries are empty. ForceStop releases
 * everything at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BoardBaseClasses;
using BoardCapsuleManager;
using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using Procedures;

namespace BoardClientLibrary
{
	public class LockManager
	{
		#region Fields

		/// <summary>
		/// Time the worker sleeps before each refresh pass, so the first re-lock comes a full
		/// interval after Start.
		/// </summary>
		private static readonly TimeSpan RefreshTimeout = TimeSpan.FromMinutes(15);
		private static LockManager _current;

		/// <summary>
		/// Per database, one entry for each lock type and window key. Non-Query types always carry
		/// window key 0, so they hold one entry per type; Query locks hold one entry per window.
		/// </summary>
		private readonly Dictionary<string, List<Tuple<DbManagerLockType, int>>> _lockedDbManagerResources = new Dictionary<string, List<Tuple<DbManagerLockType, int>>>();
		
		/// <summary>
		/// Screens locked per capsule path; only local capsules in design mode are added.
		/// </summary>
		private readonly Dictionary<string, List<Screen>> _lockedScreens = new Dictionary<string, List<Screen>>();
		
		/// <summary>
		/// Procedures keyed by capsule path for capsule procedures and by default database
		/// otherwise.
		/// </summary>
		private readonly Dictionary<string, List<CoreProcedure>> _lockedProcedures = new Dictionary<string, List<CoreProcedure>>();

		private BoardBackgroundWorker<object, object> _backgroundWorker;
		/// <summary>
		/// Set by Start and cleared by Stop; Add checks it so only one worker is created while
		/// locks are held.
		/// </summary>
		private bool _isRunning;

		#endregion

		#region Singleton

		public static LockManager Current
		{
			// Created on first access and reused for the rest of the process.
			get { return _current ?? (_current = new LockManager()); }
		}

		#endregion

		#region Public members

		public bool AddDbManager(string database, DbManagerLockType type, int windowKey = 0)
		{
			// Folding every non-Query type to window key 0 means two windows asking for the same
			// non-Query lock share a single entry.
			if (type != DbManagerLockType.Query)
				windowKey = 0;

			var dictionaryValue = new Tuple<DbManagerLockType, int>(type, windowKey);
			
			return Add(_lockedDbManagerResources, EnumUtils.GetDescription(type), database, dictionaryValue,
			           () =>
			           {
			           	// Add has already returned if this exact tuple is recorded. This check
			           	// skips the server call when another window already holds the same type.
			           	// Example: Query held by window 3, then window 5 adds Query; no server
			           	// call is made, but the entry for window 5 is still recorded.
			           	if (_lockedDbManagerResources.ContainsKey(database) && _lockedDbManagerResources[database].Any(i => i.Item1 == type))
			           		return;
			           	RefreshDbManagerOnServer(database, type);
			           });
		}

		public void RemoveDbManager(string database, DbManagerLockType type, int windowKey = 0)
		{
			if (type != DbManagerLockType.Query)
				windowKey = 0;

			var dictionaryValue = new Tuple<DbManagerLockType, int>(type, windowKey);
			
			Remove(_lockedDbManagerResources, database, dictionaryValue, 
			       () =>
			       {
			       	// This runs before Remove drops the entry, so the entry being removed is still
			       	// in the list; excluding its window key asks whether any other window still
			       	// needs this type. For non-Query types there is only the key-0 entry, so the
			       	// server unlock always runs.
			       	if (_lockedDbManagerResources.ContainsKey(database) &&
			       	    _lockedDbManagerResources[database].Any(i => i.Item1 == type && i.Item2 != windowKey))
			       		return;
			       	RemoveDbManagerOnServer(database, type);
			       });
		}

		public void RemoveAllDbManager(string database)
		{
			if (! _lockedDbManagerResources.ContainsKey(database))
				return;
			// Both levels are copied with ToList because RemoveDbManager removes items from the
			// list and may remove the key itself.
			foreach (var entry in _lockedDbManagerResources.Where(e => e.Key == database).ToList())
				foreach (var items in entry.Value.ToList())
					RemoveDbManager(entry.Key, items.Item1, items.Item2);
		}

		public void AddScreen(Capsule currentCapsule, Screen screenToLock)
		{
			// Screens are only locked in design mode for a local capsule with a path; otherwise
			// nothing is recorded.
			if (BoardContext.Current.IsDesignMode && currentCapsule != null && screenToLock != null && ! string.IsNullOrEmpty(currentCapsule.Path) && currentCapsule.Location == BoardUtilities.LocationEnum.Local)
				Add(_lockedScreens, "Screen", currentCapsule.Path, screenToLock, () =>
				                                                                  {
				                                                                  	// The version check runs before the lock, so an
				                                                                  	// exception from it also aborts the lock. The error
				                                                                  	// handler then switches design mode off.
				                                                                  	BoardServerInterface.BoardServerInterface.CheckScreenHasNewVersion(currentCapsule.Path, screenToLock.Guid, screenToLock.DeserializedDateTime);
				                                                                  	RefreshScreenOnServer(currentCapsule.Path, screenToLock);
				                                                                  }, () => { BoardContext.Current.IsDesignMode = false; });
		}

		public void RemoveScreen(Capsule currentCapsule, Screen screentToUnlock)
		{
			if (currentCapsule != null && !string.IsNullOrEmpty(currentCapsule.Path) && currentCapsule.Location == BoardUtilities.LocationEnum.Local)
				Remove(_lockedScreens, currentCapsule.Path, screentToUnlock, () => RemoveScreenOnServer(currentCapsule.Path, screentToUnlock));
		}

		public bool AddProcedure(Capsule currentCapsule, CoreProcedure coreProcedure)
		{
			// Null procedures and standard functions need no lock and count as success.
			if (coreProcedure == null || coreProcedure.ProcedureType == ProcedureType.StandardFunction)
				return true;

			if (coreProcedure.ProcedureType == ProcedureType.Capsule)
			{
				if (currentCapsule != null && currentCapsule.Path != null)
					return Add(_lockedProcedures, "Procedure", currentCapsule.Path, coreProcedure, () => RefreshProcedureOnServer(currentCapsule.Path, coreProcedure));
			}
			else
			{
				if (coreProcedure.DefaultDatabase != null)
					return Add(_lockedProcedures, "Procedure", coreProcedure.DefaultDatabase, coreProcedure, () => RefreshProcedureOnServer(coreProcedure.DefaultDatabase, coreProcedure));
			}

			// Reached when the key (capsule path or default database) is missing; nothing is
			// locked but success is reported.
			return true;
		}

		public void RemoveProcedure(Capsule currentCapsule, CoreProcedure coreProcedure)
		{
			if (coreProcedure == null || coreProcedure.ProcedureType == ProcedureType.StandardFunction)
				return;

			if (coreProcedure.ProcedureType == ProcedureType.Capsule)
			{
				if (currentCapsule != null && currentCapsule.Path != null)
					Remove(_lockedProcedures, currentCapsule.Path, coreProcedure, () => RemoveProcedureOnServer(currentCapsule.Path, coreProcedure));
			}
			else
			{
				if (coreProcedure.DefaultDatabase != null)
					Remove(_lockedProcedures, coreProcedure.DefaultDatabase, coreProcedure, () => RemoveProcedureOnServer(coreProcedure.DefaultDatabase, coreProcedure));
			}
		}

		public void ForceStop()
		{
			Stop();

			// When disconnected, the method returns here and the dictionaries are not cleared, so
			// recorded entries remain.
			if (! BoardContext.Current.IsConnected)
				return;

			foreach (var item in _lockedDbManagerResources)
				foreach (var type in item.Value.Select(i => i.Item1).Distinct())
					RemoveDbManagerOnServer(item.Key, type);
			_lockedDbManagerResources.Clear();

			foreach (var item in _lockedScreens)
				foreach (var screen in item.Value)
					RemoveScreenOnServer(item.Key, screen);
			_lockedScreens.Clear();

			foreach (var item in _lockedProcedures)
				foreach (var procedure in item.Value)
					RemoveProcedureOnServer(item.Key, procedure);
			_lockedProcedures.Clear();
		}

		#endregion

		#region Generic methods

		private bool Add<TKey, TValue>(Dictionary<TKey, List<TValue>> dictionary, string name, TKey key, TValue value, Action refresh, Action onError = null)
		{
			// An item already recorded is treated as locked without calling the server again.
			if (dictionary.ContainsKey(key) && dictionary[key].Contains(value))
				return true;
				
			// When disconnected, the item is recorded without any server call; the worker's later
			// passes lock it once a connection exists.
			if (BoardContext.Current.IsConnected)
			{
				try
				{
					refresh();
				}
				catch (Exception ex)
				{
					// onError runs before the message is shown; the message uses the innermost
					// exception, and the item is not recorded.
					if (onError != null)
						onError();
					Exception exception = ex;

					while (exception.InnerException != null)
						exception = exception.InnerException;

					ServiceLocator.MessageBoxService.Show(exception.Message, Localize.Me(string.Format("{0} Locked", name)), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);

					return false;
				}
			}

			lock (dictionary)
			{
				if (! dictionary.ContainsKey(key))
					dictionary[key] = new List<TValue>();
				
				if (! dictionary[key].Contains(value))
					dictionary[key].Add(value);
			}

			// Start is reached only after a successful or offline add, so the worker exists only
			// while at least one lock is recorded.
			if (! _isRunning)
				Start();

			return true;
		}

		private void Remove<TKey, TValue>(Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value, Action delete)
		{
			// Items that are not recorded are ignored, so removing twice makes no server call.
			if (! dictionary.ContainsKey(key) || ! dictionary[key].Contains(value))
				return;

			if (BoardContext.Current.IsConnected)
			{
				try
				{
					// Server unlock failures are swallowed; the local entry is removed regardless.
					delete();
				}
				catch
				{}
			}
				
			lock (dictionary)
			{
				dictionary[key].Remove(value);

				if (dictionary[key].Count == 0)
					dictionary.Remove(key);
			}

			// The worker runs only while some lock is held in any of the three dictionaries.
			if (_lockedDbManagerResources.Count == 0 && _lockedScreens.Count == 0 && _lockedProcedures.Count == 0)
				Stop();
		}

		#endregion

		#region Private methods

		private void Start()
		{
			_backgroundWorker = new BoardBackgroundWorker<object, object>();

			_backgroundWorker.DoWork += delegate
			                            {
			                            	while (! _backgroundWorker.CancellationPending)
			                            	{
			                            		// Sleeping first means each pass runs one interval
			                            		// after the previous one, starting one interval
			                            		// after Start.
			                            		Thread.Sleep(RefreshTimeout);
												
			                            		if (BoardContext.Current.IsConnected)
			                            		{
			                            			// Each dictionary is locked while it is enumerated,
			                            			// matching the locks taken in Add and Remove when
			                            			// they change it.
			                            			lock (_lockedDbManagerResources)
			                            				foreach (var item in _lockedDbManagerResources)
			                            					foreach (var type in item.Value.Select(i => i.Item1).Distinct())
			                            						RefreshDbManagerOnServer(item.Key, type);

			                            			lock (_lockedScreens)
			                            				foreach (var item in _lockedScreens)
			                            					foreach (var screen in item.Value)
			                            						RefreshScreenOnServer(item.Key, screen);

			                            			lock (_lockedProcedures)
			                            				foreach (var item in _lockedProcedures)
			                            					foreach (var procedure in item.Value)
			                            						RefreshProcedureOnServer(item.Key, procedure);
			                            		}
			                            	}
			                            };

			_backgroundWorker.RunWorkerCompleted += (sender, e) => { };
			_backgroundWorker.RunWorkerFailed += (sender, e) => { };

			_backgroundWorker.WorkerSupportsCancellation = true;

			_backgroundWorker.RunWorkerAsync();

			_isRunning = true;
		}

		private void Stop()
		{
			// The flag is cleared before the null check, so a later Add restarts the worker even
			// if none existed.
			_isRunning = false;

			if (_backgroundWorker == null)
				return;

			try
			{
				// The worker is ended without waiting for it to notice CancellationPending,
				// because it may be sleeping for up to fifteen minutes.
				_backgroundWorker.AbortImmediately();
				_backgroundWorker = null;
			}
			catch (ThreadAbortException)
			{ }
		}

		private void RefreshDbManagerOnServer(string database, DbManagerLockType type)
		{
			ServiceLocator.BoardServerService.LockDbManager(database, type);
		}

		private void RemoveDbManagerOnServer(string database, DbManagerLockType type)
		{
			ServiceLocator.BoardServerService.UnlockDbManager(database, type);
		}

		private void RefreshScreenOnServer(string capsulePath, Screen screen)
		{
			// The current time is sent with each lock, so every refresh pass stamps the screen
			// lock again.
			BoardServerInterface.BoardServerInterface.LockScreen(capsulePath, screen.Guid, DateTime.Now);
		}

		private void RemoveScreenOnServer(string capsulePath, Screen screen)
		{
			BoardServerInterface.BoardServerInterface.UnlockScreen(capsulePath, screen.Guid);
		}

		private void RefreshProcedureOnServer(string key, CoreProcedure coreProcedure)
		{
			// Only Capsule and Database procedure types reach the server; other types make no
			// call.
			if (coreProcedure.ProcedureType == ProcedureType.Capsule)
				BoardServerInterface.BoardServerInterface.LockCapsuleProcedure(key, coreProcedure.Name, coreProcedure.Description, DateTime.Now);
			else if (coreProcedure.ProcedureType == ProcedureType.Database)
				ServiceLocator.BoardServerService.LockDatabaseProcedure(key, coreProcedure.Name);
		}

		private void RemoveProcedureOnServer(string key, CoreProcedure coreProcedure)
		{
			if (coreProcedure.ProcedureType == ProcedureType.Capsule)
				BoardServerInterface.BoardServerInterface.UnlockCapsuleProcedure(key, coreProcedure.Name, coreProcedure.Description);
			else if (coreProcedure.ProcedureType == ProcedureType.Database)
				ServiceLocator.BoardServerService.UnlockDatabaseProcedure(key, coreProcedure.Name);
		}

		#endregion
	}
}
