using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

using BoardBaseClasses;
using BoardClientLibrary;
using BoardSharedStructures;
using BoardUtilities;
using Procedures;
using Procedures.Action;
using BoardUtilities.Globalization;
using BoardServerInterface;
using GalaSoft.MvvmLight.Messaging;
using ViewModelUtils;

namespace BoardCapsuleManager
{
	/// <summary>
	/// This class provides services to manage capsule files. The capsule is a single file container that encapsulates project screens,
	/// procedures, text resource files and media files.
	/// </summary>

	public static class CapsuleManager
	{
		/// <summary>
		/// Opens a capsule. This method will call <c>OpenCapsule(location, capsulePath, true)</c>
		/// </summary>
		/// <param name="location">The capsule location (local or on server)</param>
		/// <param name="capsulePath">The capsule path (depends on the related path format. a local path if the first parameter is LocationEnum.Local</param>
		/// <returns>The capsule reference, or null in case of error</returns>
		public static Capsule OpenCapsule(LocationEnum location, string capsulePath)
		{
			return OpenCapsule(location, capsulePath, true);
		}

		/// <summary>
		/// Opens a capsule
		/// </summary>
		/// <param name="location">The capsule location (local or on server)</param>
		/// <param name="capsulePath">The capsule path (depends on the related path format. a local path if the first parameter is LocationEnum.Local</param>
		/// <param name="switchToDesign">indicates if it is desired to switch to design mode or not</param>
		/// <returns>The capsule reference, or null in case of error</returns>
		public static Capsule OpenCapsule(LocationEnum location, string capsulePath, bool switchToDesign)
		{
			Capsule cps = GetCapsule(location, capsulePath);
			if (cps == null)
			{
				return null;
			}

			// sets the capsule references
			cps.Path = capsulePath;
			cps.Location = location;

			// resets the design mode and change tracking flags
			if (switchToDesign == true)
			{
				// With switchToDesign false, both flags keep their current values.
				BoardContext.Current.IsDesignMode = false;
				BoardContext.Current.CheckChanges = false;
			}

			return cps;
		}

		/// <summary>
		/// Saves a capsule
		/// </summary>
		/// <param name="cps">The capsule to save</param>
		/// <returns>the result of the operation</returns>
		public static bool SaveCapsule(Capsule cps)
		{
			if (cps.Path == null)
			{
				((RoutedCommand)WorkspaceCommands.SaveDialog).Execute(null, BoardContext.Current.MainWindow);
				// The save dialog is expected to set cps.Path. If it is still null, the user
				// cancelled.
				if (cps.Path == null)
				{
					return false;
				}
			}

			SaveCps(cps);
			return true;
		}

		private static void SaveCps(Capsule cps)
		{
			try
			{
				if (!(cps is BlackBoardCapsule))
				{
					// Clearing Path is how a denied write is reported. Callers such as SaveScreen
					// and SaveProcedure test cps.Path == null after SaveCapsule, the same way as a
					// cancelled save dialog.
					if (cps.Location == LocationEnum.Server && cps != null && BoardContext.Current.IsSecurityFolderProfileEnabled && !BoardCapsuleManager.RequestPermission(cps.Path, BoardContext.Current.FolderAccessRights, TSECURITYACCESS.WRITE, false))
					{
						BoardMessageBox.Show("You are not authorized to write in this folder", true);
						cps.Path = null;
						return;
					}
				}

				// Version is raised before anything is written, so a save that throws later still
				// leaves the in-memory version raised.
				cps.Version++;
				MouseManager.SetWait();

				if ((BoardContext.Current.IsProxyService == false))
				{
					((RoutedCommand)WorkspaceCommands.SaveSlidingMenuConfigurations).Execute(null, BoardContext.Current.MainWindow);
				}

				// if home screen empty, set the first screen as home screen
				if (cps.HomeScreen == Guid.Empty && cps.ScreenList.Count > 0)
				{
					// Whichever entry ScreenList enumerates first becomes the home screen, which
					// need not be the first screen added.
					var dicEnum = cps.ScreenList.GetEnumerator();
					dicEnum.MoveNext();
					DictionaryEntry item = (DictionaryEntry)dicEnum.Current;

					if (item.Key is Guid)
					{
						cps.HomeScreen = (Guid)item.Key;
					}
				}

				// if it is mobile, then for the orphan screenIds we need to get rid of the screen id from tile configuration
				if (cps.IsMobile == true)
				{
					// Keys are copied with ToList before removal because removing while
					// enumerating Keys would invalidate the enumerator.
					var screenIdsToRemove = cps.ScreenTilesConfiguration.Configurations.Keys.OfType<Guid>().Where(x => !cps.ScreenList.ContainsKey(x)).ToList();
					screenIdsToRemove.ForEach(x => cps.ScreenTilesConfiguration.Configurations.Remove(x));
				}

				if (cps.Location == LocationEnum.Local)
				{
					if (!Directory.Exists(Path.GetDirectoryName(cps.Path)))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(cps.Path));
					}

					// The backup must be copied before the delete below, otherwise the previous
					// file would already be gone. File.Copy does not overwrite, so a second
					// faulted save within the same second throws on the existing backup name.
					if (File.Exists(cps.Path) && BoardContext.Current.IsFaultedState)
					{
						File.Copy(cps.Path, GetBackupFileName(cps));
					}

					// The capsule file is an archive that also holds the .bscr screen entries and
					// CapsuleTileProperties.bcps. Deleting it drops them all, while without
					// Overwrite only Capsule.bcps is written into the existing archive.
					if (File.Exists(cps.Path) && cps.Overwrite)
					{
						File.Delete(cps.Path);
					}

					using (Stream csm = SerializationHelper.SerializeCapsuleToStream(cps))
					{
						if (csm.CanSeek)
						{
							// Rewinds in case serialisation left the position at the end; a stream
							// that cannot seek is passed as it is.
							csm.Position = 0;
						}
						Zipper.WriteInZip(csm, cps.Path, "Capsule.bcps", true);
						csm.Flush();
					}
				}
				else
				{
					if (BoardContext.Current.IsFaultedState)
					{
						// Path must be back on the original name before SaveCapsule below, or the
						// capsule itself would be written under the backup name. If
						// CopyCapsuleFile throws, Path stays on the backup name.
						string tempPath = cps.Path;
						cps.Path = GetBackupFileName(cps);
						BoardServerInterface.BoardServerInterface.CopyCapsuleFile(tempPath, cps.Path);
						cps.Path = tempPath;
					}

					BoardServerInterface.BoardServerInterface.SaveCapsule(cps);
				}
			}
			finally
			{
				MouseManager.SetToNull();
			}
		}

		private static string GetBackupFileName(Capsule cps)
		{
			return Path.GetDirectoryName(cps.Path) + "\\Backup_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss", CultureInfo.InvariantCulture).Replace(":", ".").Replace(" ", ".") + "_" + Path.GetFileName(cps.Path);
		}

		public static void RenameCapsuleDatabases(Capsule cps, List<RenameDatabaseName> renameDbList)
		{
            // A capsule without a path has nothing stored to rename, and an empty list is a no-op.
            // The names are left unencoded.
            if (string.IsNullOrEmpty(cps.Path) || renameDbList == null || renameDbList.Count == 0)
            {
                return;
            }

            foreach (var renameDb in renameDbList)
            {
                // Names are HTML-encoded in place on the caller's objects, e.g. "R&D" becomes
                // "R&amp;D". Passing the same list twice encodes twice ("R&amp;amp;D").
                renameDb.NewDbName = HttpUtility.HtmlEncode(renameDb.NewDbName);
                renameDb.OldDbName = HttpUtility.HtmlEncode(renameDb.OldDbName);
            }

            RenameCpsDatabases(cps, renameDbList);
        }
        
		private static void RenameCpsDatabases(Capsule cps, List<RenameDatabaseName> renameDbList)
		{
			try
			{
				MouseManager.SetWait();

                // The faulted-state check is inside try so the finally still resets the cursor.
                if (BoardContext.Current.IsFaultedState)
                {
                    throw new BoardClientException(Localize.Me("This operation cannot be performed when Board is in faulted state"));
                }

                if (cps.Location == LocationEnum.Local)
                {
                    // A local capsule whose file does not exist is skipped silently.
                    if (File.Exists(cps.Path))
                    {
                        BoardCapsuleManager.LocalRenameCapsuleDatabases(cps.Path, renameDbList);
                    }
                }
                else
                {
                    BoardServerInterface.BoardServerInterface.RenameCapsuleDatabases(cps.Path, renameDbList);
                }
			}
			finally
			{
				MouseManager.SetToNull();
			}
		}

		/// <summary>
		/// Returns an instance of Capsule object containing the preview image.
		/// </summary>
		/// <param name="location"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static CapsuleTileProperties GetCapsuleTileProperties(LocationEnum location, string path)
		{
			try
			{
				if (location == LocationEnum.Local)
				{
					using (Stream filestream = Zipper.ReadFromZip(path, "CapsuleTileProperties.bcps"))
					{
						return SerializationHelper.DeserializeCapsuleTilePropertiesFromStream(filestream);
					}
				}
				else
				{
					return BoardServerInterface.BoardServerInterface.GetCapsuleTileProperties(path);
				}
			}
			catch (Exception e)
			{ }

			return null;
		}

		/// <summary>
		/// Persists the capsule tile properties
		/// </summary>
		/// <param name="location"></param>
		/// <param name="path"></param>
		/// <param name="properties"></param>
		public static void SaveCapsuleTileProperties(LocationEnum location, string path, CapsuleTileProperties properties)
		{
			if (location == LocationEnum.Local)
			{
				using (Stream csm = SerializationHelper.SerializeCapsuleTilePropertiesToStream(properties))
				{
					if (csm.CanSeek)
					{
						csm.Position = 0;
					}
					Zipper.WriteInZip(csm, path, "CapsuleTileProperties.bcps", true);
					csm.Flush();
				}
			}
			else
			{
				BoardServerInterface.BoardServerInterface.SaveCapsuleTileProperties(path, properties);
			}
		}

		/// <summary>
		/// Whenever possible, It is better to use getScreen(Capsule, Guid), since the guid is an unique identifier.
		/// Returns a <c>Screen</c> object of the desired screen. It opens it if it's not opened yet.
		/// </summary>
		/// <param name="cps"></param>
		/// <param name="scrName">The desired screen name</param>
		/// <returns>the desired screen</returns>
		public static Screen GetScreen(Capsule cps, string scrName)
		{
			foreach (DictionaryEntry item in cps.ScreenList)
			{
				// Names are the values of ScreenList. With duplicate names, the first enumerated
				// match wins. Templates are not searched.
				if ((string)item.Value == scrName)
				{
					return GetScreen(cps, (Guid)item.Key);
				}
			}
			BoardMessageBox.Show("The requested screen does not exist inside this capsule.");
			return null;
		}

		/// <summary>
		/// Returns a <c>Screen</c> object of the desired screen template. It opens it if it's not opened yet.
		/// </summary>
		/// <param name="cps">The capsule in which the screen resides</param>
		/// <param name="scrGuid">The desired screen's guid</param>
		/// <returns>the desired screen</returns>
		public static Screen GetScreenTemplate(Capsule cps, Guid scrGuid)
		{
			return GetScreen(cps, scrGuid, ScreenType.Template);
		}

		/// <summary>
		/// Returns a <c>Screen</c> object of the desired screen. It opens it if it's not opened yet.
		/// </summary>
		/// <param name="cps">The capsule in which the screen resides</param>
		/// <param name="scrGuid">The desired screen's guid</param>
		/// <returns>the desired screen</returns>
		public static Screen GetScreen(Capsule cps, Guid scrGuid)
		{
			return GetScreen(cps, scrGuid, ScreenType.Standard);
		}

		/// <summary>
		/// Returns a <c>Screen</c> object of the desired screen. It opens it if it's not opened yet.
		/// </summary>
		/// <param name="cps">The capsule in which the screen resides</param>
		/// <param name="scrGuid">The desired screen's guid</param>
		/// <param name="typeScr">the screen type: standard screen or screen template</param>
		/// <returns>the desired screen</returns>
		public static Screen GetScreen(Capsule cps, Guid scrGuid, ScreenType typeScr)
		{
			return GetScreen(cps, scrGuid, typeScr, true);
		}

		public static Screen GetScreen(Capsule cps, Guid scrGuid, ScreenType typeScr, bool doAdjustMaskAspectRatio)
		{
			// we may have found the main menu screen guid from a saved menu cache and
		    // the main menu screen might not be present any more in the screen list,
		    // in that case we return null here
		    if (scrGuid == Guid.Empty)
		        return null;


			// A guid in either list is accepted. typeScr decides only which opened-screen cache is
			// searched and filled.
			if (!cps.ScreenList.ContainsKey(scrGuid) && !cps.ScreenTemplateList.ContainsKey(scrGuid))
			{
				BoardMessageBox.Show("The requested screen does not exist inside this capsule.");
				return null;
			}

			if (typeScr == ScreenType.Standard || typeScr == ScreenType.Print)
			{
				// Print screens share the Screens cache with Standard screens.
				if (cps.Screens.ContainsKey(scrGuid) && cps.Screens[scrGuid] != null)
				{
					return cps.Screens[scrGuid];
				}
			}
			else
			{
				if (cps.Templates.ContainsKey(scrGuid) && cps.Templates[scrGuid] != null)
				{
					return cps.Templates[scrGuid];
				}
			}

			Screen res = null;

			try
			{
				res = ScreenManager.Load(cps, scrGuid, doAdjustMaskAspectRatio);
				// A null result is turned into an exception so it takes the same prompt-and-delete
				// path as a parse failure.
				if (res == null)
				{
					throw new XamlParseException(Localize.Me("Failed to repair screen"));
				}
			}
			catch (Exception e)
			{
				Exception innerException = e;
				// An unreachable server is rethrown as a BoardClientException instead of reaching
				// the prompt below, so a network outage never offers to remove the screen from the
				// capsule. The whole inner-exception chain is searched because the endpoint error
				// may be wrapped.
				while (innerException != null)
				{
					if (innerException is System.ServiceModel.EndpointNotFoundException)
						throw new BoardClientException(Localize.Me("Cannot open screen: the Board Server is not responding."), ExceptionTypeEnum.ExclamationException);
					innerException = innerException.InnerException;
				}


				string errorMessage = null;
				if (BoardContext.Current.IsDesignMode)
				{
					errorMessage = Localize.Me("Open screen failed.\r\nDo you want to remove it from the capsule?");
				}
				else
				{
					errorMessage = Localize.Me("Open screen failed.");
				}

				// Only design mode offers Yes/No. In user mode the button is OK, so the response
				// is never Yes and nothing is deleted.
				MessageBoxResult userResponse = BoardMessageBox.Show(errorMessage, Localize.Me("Error"), BoardContext.Current.IsDesignMode ? MessageBoxButton.YesNo : MessageBoxButton.OK, MessageBoxImage.Error, false);
				if (userResponse == MessageBoxResult.Yes)
				{
					if (typeScr == ScreenType.Standard || typeScr == ScreenType.Print)
					{
						DeleteScreen(cps, scrGuid);
					}
					else if (typeScr == ScreenType.Template)
					{
						DeleteTemplate(cps, scrGuid);
					}
				}
				return null;
			}

			if (typeScr == ScreenType.Standard || typeScr == ScreenType.Print)
			{
				cps.AddScreenToOpenedScreens(res);
			}
			else
			{
				cps.AddScreenToOpenedTemplates(res);
			}

			// If first initialize children for notifications and then
			// Execute design, which will cause Onopen to execute and also designer rendered to be triggered.
			// But having the On Open and the other procedures executing before the screen initialization time 
			// and the screen not yet registered as an opened screen causes problems
			bool initializeChildrenForNotification = false;
            // OnOpen that runs after layouts waits for DesignerRendered, by which time the screen
            // is already registered as opened above. OnOpen that runs before layouts is run now,
            // with the layouts marked as rendered. The unattended flag is passed only for the home
            // screen.
            if (res.OnOpenProcedure != null && !res.OnOpenProcedure.ExecuteBeforeLayouts)
            {
                res.PageDesigner.DesignerRendered += PageDesigner_DesignerRendered;
                res.PageDesigner.InitializeChildrenForDesignerRenderedNotification();
                initializeChildrenForNotification = true;
            }
            else if (res.OnOpenProcedure != null && res.OnOpenProcedure.ExecuteBeforeLayouts && CanExecuteOpenTrigger((cps.HomeScreen == scrGuid)))
            {
                res.PageDesigner.MarkAllLayoutsAsRendered();
                ClientProcedureRunner.RunProcedure(res.OnOpenProcedure, BoardContext.Current.CurrentScreen != null ? BoardContext.Current.CurrentScreen.Filters : null, null, BoardContext.Current.StartupParameters.Unattended && cps.HomeScreen == scrGuid); 
            }


            // Mobile screens always get render notifications, but
            // InitializeChildrenForDesignerRenderedNotification is never called twice for one
            // open.
            if (cps.IsMobile == true && !initializeChildrenForNotification)
            {
                res.PageDesigner.InitializeChildrenForDesignerRenderedNotification();
            }

            return res;
		}

        /// <summary>
        /// The OnOpen procedure of a screen can run only when we are not in design mode. For the main screen it runs
        /// only when the capsule has been loaded via startup parameters.
        /// </summary>
        /// <param name="isHomeScreen"></param>
        /// <returns></returns>
        private static bool CanExecuteOpenTrigger(bool isHomeScreen)
        {
            // Design mode always gives false. A non-home screen always gives true. The home screen
            // gives true only when startup parameters named a capsule through Capsule or
            // OpenLocalCapsule.
            return !BoardContext.Current.IsDesignMode && (!isHomeScreen || !string.IsNullOrEmpty(BoardContext.Current.StartupParameters.Capsule) || !string.IsNullOrEmpty(BoardContext.Current.StartupParameters.OpenLocalCapsule));
        }

        private static void PageDesigner_DesignerRendered(object sender, EventArgs args)
		{
			IBoardPageDesigner pageDesigner = (IBoardPageDesigner)sender;
			// Unsubscribing first makes the handler run at most once per subscription; opening the
			// screen again subscribes again.
			pageDesigner.DesignerRendered -= PageDesigner_DesignerRendered;
			
            var rndScreen = pageDesigner.OwnerScreen;
            // A render from a designer that is no longer its owner screen's PageDesigner is
            // ignored. The home-screen test uses CurrentCapsule, not the capsule the screen was
            // opened from.
            if (BoardContext.Current.CurrentCapsule != null && rndScreen != null && rndScreen.PageDesigner == pageDesigner &&  CanExecuteOpenTrigger((BoardContext.Current.CurrentCapsule.HomeScreen == rndScreen.Guid)))
            {
                ClientProcedureRunner.RunProcedure(rndScreen.OnOpenProcedure, rndScreen.Filters, null, BoardContext.Current.StartupParameters.Unattended && BoardContext.Current.CurrentCapsule.HomeScreen == rndScreen.Guid);
            }
		}

		public static GenericSerializableHashtable<Guid, string> GetScreensBasedOnTemplate(Guid scrTemplate)
		{
			GenericSerializableHashtable<Guid, string> res = new GenericSerializableHashtable<Guid, string>();

			foreach (DictionaryEntry screen in BoardContext.Current.CurrentCapsule.ScreenList)
			{
				// Every screen in the list is loaded and registered as opened just to read its
				// template. A screen that fails to load shows the error prompt, gives null through
				// ?. and is skipped.
				if (scrTemplate == GetScreen(BoardContext.Current.CurrentCapsule, (Guid)screen.Key)?.ScreenTemplate)
				{
					res.Add((Guid)screen.Key, (string)screen.Value);
				}
			}

			return res;
		}

		/// <summary>
		/// This method should be used whenever trying to close a screen; it takes into account the security checks and if the screen is visible
		/// Before trying to close a screen, call this method to check if it is allowed to close it.
		/// </summary>
		/// <param name="cps"></param>
		/// <param name="screen"></param>
		/// <returns></returns>
		public static bool CanCloseScreen(Capsule cps, Screen screen)
		{
			return ScreenManager.CanClose(screen, cps);
		}

		/// <summary>
		/// Saves or updates a screen
		/// </summary>
		/// <param name="cps">the capsule in which the screen is found</param>
		/// <param name="screen">the screen to save</param>
		/// <param name="hashResult"></param>
		/// <param name="saveCapsuleToo">indicates if the capsule has also to be saved</param>
		/// <param name="upgradeCapsule"></param>
		/// <returns>true if successful, false if an error occurred</returns>
		public static bool SaveScreen(Capsule cps, Screen screen, TypedPair<string, Stream> hashResult, bool saveCapsuleToo, bool upgradeCapsule)
		{
			// if the user is trying to save a screen in user mode, it's an error
            if ((BoardContext.Current.IsDesignMode == false) && (screen.ScreenType != ScreenType.Print))
			{
                throw new BoardClientException(Localize.Me("If you are in user mode you cannot perform this operation, please switch to design mode"));
			}

			//Supposedly that the possibility of clicking it again is being handled in a   upper   layer   (like   a  button). 
			//Therefore, we will not deal with the case of trying to save the screen on the fly of its  execution  (through 
			//code).
			if (screen.IsExecutingLayouts == true)
			{
				BoardMessageBox.Show("It is not possible to save the screen while layouts are in execution");
				return false;
			}

			// if the user is about to save the screen of a capsule that is using the old layout manager system
			// the system trust that the user wants to save the screen in the capsule (upgraded to the latest version)
			if (cps.SystemVersion != null && cps.SystemVersion.Major < 10)
			{
				if (upgradeCapsule && ((RoutedCommand)WorkspaceCommands.UpgradeCapsuleToLatestVersion).CanExecute(null, null))
				{
					MessageBoxResult response = BoardMessageBox.Show("This capsule needs to be updated to version 10 format. This operation may take few moments.\nCan I update it now?",
																"Capsule Update", MessageBoxButton.YesNo, MessageBoxImage.Question);
					if (response == MessageBoxResult.Yes)
					{
						((RoutedCommand)WorkspaceCommands.UpgradeCapsuleToLatestVersion).Execute(null, null);
						// The upgrade command reports its result through Tag.
						// Convert.ToBoolean(null) is false, so an unset Tag counts as failure. Tag
						// is cleared so the next caller does not read a stale result.
						var res = Convert.ToBoolean(WorkspaceCommands.UpgradeCapsuleToLatestVersion.Tag);
						WorkspaceCommands.UpgradeCapsuleToLatestVersion.Tag = null;
						return res;
					}
				}
			}

            // we validate the screen before save and see what errors come up
            if (cps.IsMobile && screen.ScreenType != ScreenType.Print)
            {
                ScreenCompileMessage message = new ScreenCompileMessage();
                Messenger.Default.Send<ScreenCompileMessage>(message);

                if (message.Errors.Any(x => x.CriticalError))
                {
                    StringBuilder confirmMessage = new StringBuilder();
                    foreach (var error in message.Errors.Where(x => x.CriticalError))
                    {
                        confirmMessage.AppendLine(string.Format("- {0}", error.ErrorMessage));

                    }

                    StringBuilder fullMessage =
                        new StringBuilder(
                            Localize.Me("The screen can't be saved due to the following errors:"));
                    fullMessage.AppendLine();
                    fullMessage.AppendLine(confirmMessage.ToString());

                    BoardMessageBox.Show(fullMessage.ToString(), "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            // saves the capsule first if new and not yet saved
            if (cps.Path == null)
			{
				SaveCapsule(cps);
				// if the user click cancel
				if (cps.Path == null)
				{
					return false;
				}
			}
			
            //Remove the screen from NotYetSavedScreens becouse ScreenManager.Save will save it on disk
			if (cps.NotYetSavedScreens.ContainsKey(screen.Guid))
			{
				cps.NotYetSavedScreens.Remove(screen.Guid);
			}

			// saves the screen
			if (!ScreenManager.Save(screen, cps, hashResult))
			{
				return false;
			}

			// if is the first screen, makes it the capsule's home screen
			// in designer we want to be able to change the home screen at any time
			// but we don't want to overwrite it when new screens are created
			// so we eventually set a home screen only if none is set
			if (cps.HomeScreen == Guid.Empty)
			{
				if (saveCapsuleToo)
				{
                    if (screen.ScreenType == ScreenType.Standard || screen.ScreenType == ScreenType.Print)
					{
						cps.HomeScreen = screen.Guid;
					}
				}
			}

			if (saveCapsuleToo && !SaveCapsule(cps))
			{
				return false;
			}

			return true;
		}

		public static bool SaveScreen(Capsule cps, Screen screen, TypedPair<string, Stream> hashResult)
		{
			return SaveScreen(cps, screen, hashResult, true, true);
		}

		/// <summary>
		/// Closes a screen
		/// </summary>
		/// <param name="cps"></param>
		/// <param name="scr"></param>
		public static void CloseScreen(Capsule cps, Screen scr)
		{
			LockManager.Current.RemoveScreen(cps, scr);

			// A screen without PageDesigner is only unlocked. It stays in the opened lists, in
			// NotYetSavedScreens and in the screen hashes.
			if (scr.PageDesigner == null)
			{
				return;
			}

			// Disposable children are disposed before Clear, which only detaches them.
			foreach (System.Windows.UIElement child in scr.PageDesigner.Children)
			{
				if (child is IDisposable)
				{
					((IDisposable)child).Dispose();
				}
			}

			scr.PageDesigner.Children.Clear();

            if (scr.ScreenType == ScreenType.Standard || scr.ScreenType == ScreenType.Print)
			{
				cps.RemoveScreenFromOpenedScreens(scr);
			}
			else
			{
				cps.RemoveTemplateFromOpenedTemplates(scr);
			}

			//If the screen has not been saved yet remove it from Capsule.ScreenList
			if (cps.NotYetSavedScreens.ContainsKey(scr.Guid))
			{
				cps.NotYetSavedScreens.Remove(scr.Guid);
				if (scr.ScreenType == ScreenType.Template)
				{
					cps.ScreenTemplateList.Remove(scr.Guid);
				}
				cps.SiteMapDefinition.DeleteScreenRecursively(scr.Guid);
				cps.ScreenList.Remove(scr.Guid);

				// if is the first screen, makes it the capsule's home screen
				// in designer we want to be able to change the home screen at any time
				// but we don't want to overwrite it when new screens are created
				// so we eventually set a home screen only if none is set
				if (cps.HomeScreen == scr.Guid)
				{
					// if the deleted screen was the capsule's home screen
					if (cps.ScreenList.Count > 0)
					{
						// Takes the first enumerated key, as in SaveCps.
						foreach (DictionaryEntry item in cps.ScreenList)
						{
							cps.HomeScreen = (Guid)item.Key;
							break;
						}
					}
					else
					{
						cps.HomeScreen = Guid.Empty;
					}
				}
				// if is not the first screen, save it only if it has been saved
				if (!string.IsNullOrEmpty(cps.Path))
				{
					SaveCapsule(cps);
				}
			}
			BoardContext.Current.RemoveScreenHash(scr.Guid);
		}

        /// <summary>
        /// Local failures are shown in a message box and give null. Server failures are rethrown to
        /// the caller.
        /// </summary>
        private static Capsule GetCapsule(LocationEnum location, string capsulePath)
		{
			Capsule cps = null;
			try
			{
				MouseManager.SetWait();

				if (location == LocationEnum.Local)
				{
					using (Stream filestream = Zipper.ReadFromZip(capsulePath, "Capsule.bcps"))
					{
						return SerializationHelper.DeserializeCapsuleFromStream(filestream);
					}
				}
				else
				{
					cps = BoardServerInterface.BoardServerInterface.GetCapsule(capsulePath);
				}
			}
			catch (Exception e)
			{
				if (location == LocationEnum.Local)
				{
					// EntryNotFoundException here means the archive has no Capsule.bcps entry.
					if (e is EntryNotFoundException)
					{
						BoardMessageBox.Show(string.Format(Localize.Me("'{0}' is not a valid Board 10 capsule."), capsulePath), string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation, false);
					}
					else
					{
						BoardMessageBox.Show(string.Format(Localize.Me("Cannot open capsule. {0}"), e.Message), string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation, false);
					}
				}
				else
				{
					throw;
				}
			}
			finally
			{
				MouseManager.SetToNull();
			}

			return cps;
		}

        /// <summary>
        /// Reads the capsule again from its saved location rather than using the in-memory
        /// CurrentCapsule, so only what is on file is checked. Each call deserialises the whole
        /// capsule. An unsaved or unreadable current capsule, or a type other than Standard or
        /// Template, gives an empty list.
        /// </summary>
        private static GenericSerializableHashtable<Guid, string> GetCapsuleItemsListSerialized(ScreenType type)
		{
			GenericSerializableHashtable<Guid, string> res = new GenericSerializableHashtable<Guid, string>();

			Capsule realCps = BoardContext.Current.CurrentCapsule;
			if (realCps == null || string.IsNullOrWhiteSpace(realCps.Path))
			{
				return res;
			}

			Capsule cps = GetCapsule(realCps.Location, realCps.Path);
			if (cps == null)
			{
				return res;
			}

			switch (type)
			{
				case ScreenType.Standard:
					return cps.ScreenList;
				case ScreenType.Template:
					return cps.ScreenTemplateList;
				default:
					return res;
			}
		}

		public static void AddScreen(Capsule cps, Screen scr)
		{
            if ((BoardContext.Current.IsDesignMode == false) && (scr.ScreenType != ScreenType.Print))
			{
				throw new BoardClientException(
					Localize.Me(
						"If you are in user mode you cannot perform this operation, please switch to design mode"),
					ExceptionTypeEnum.ExclamationException);
			}

			// Both the guid and the name are checked against the saved standard-screen list of the
			// current capsule, even for templates, not against the in-memory cps.
			if (GetCapsuleItemsListSerialized(ScreenType.Standard).ContainsKey(scr.Guid))
			{
				throw new BoardClientException(Localize.Me("A screen with this guid already exists."), ExceptionTypeEnum.ExclamationException);
			}

			if (GetCapsuleItemsListSerialized(ScreenType.Standard).ContainsValue(scr.ScreenName))
			{
				throw new DuplicateScreenException(Localize.Me("A screen with this name already exists."), ExceptionTypeEnum.ExclamationException);
			}

            if (scr.ScreenType == ScreenType.Standard || scr.ScreenType == ScreenType.Print)
			{
				cps.ScreenList.Add(scr.Guid, scr.ScreenName);
			}
			else if (scr.ScreenType == ScreenType.Template)
			{
				cps.ScreenTemplateList.Add(scr.Guid, scr.ScreenName);
			}

            if (scr.ScreenType == ScreenType.Standard || scr.ScreenType == ScreenType.Print)
			{
				cps.AddScreenToOpenedScreens(scr);
			}
			else
			{
				cps.AddScreenToOpenedTemplates(scr);
			}
		}

		public static void DeleteScreen(Capsule cps, Screen scr)
		{
			DeleteScreen(cps, scr.Guid);
		}

		public static void DeleteTemplate(Capsule cps, Guid scrGuid)
		{
			DeleteScreen(cps, scrGuid, ScreenType.Template);
		}

		public static void DeleteScreen(Capsule cps, Guid scrGuid)
		{
			DeleteScreen(cps, scrGuid, ScreenType.Standard);
		}

		public static void DeleteScreen(Capsule cps, Guid scrGuid, ScreenType scrType)
		{
			if (!BoardContext.Current.IsDesignMode && scrType != ScreenType.Print)
			{
				throw new BoardClientException(Localize.Me("If you are in user mode you cannot perform this operation, please switch to design mode"));
			}

			// delete screen from site map and descendants
			cps.SiteMapDefinition.DeleteScreenRecursively(scrGuid);

			// delete screen from sliding menu and descendants
			cps.SlidingMenuStructure.DeleteScreenRecursively(scrGuid);

            if (scrType == ScreenType.Standard || scrType == ScreenType.Print)
			{
				if (!cps.ScreenList.ContainsKey(scrGuid))
				{
					return;
				}
				cps.ScreenList.Remove(scrGuid);
				cps.TemplatesMapping.Remove(scrGuid);
				BoardContext.Current.RemoveScreenHash(scrGuid);
				cps.RemoveScreenFromOpenedScreens(scrGuid);
			}
			else
			{
				if (!cps.ScreenTemplateList.ContainsKey(scrGuid))
				{
					return;
				}
				cps.ScreenTemplateList.Remove(scrGuid);
				// Keys are collected first because changing TemplatesMapping while enumerating it
				// would invalidate the enumerator. Screens using the deleted template keep their
				// mapping entry, set to Guid.Empty.
				List<Guid> screensToChange = new List<Guid>();
				foreach (DictionaryEntry element in cps.TemplatesMapping)
				{
					if ((Guid)element.Value == scrGuid)
					{
						screensToChange.Add((Guid)element.Key);
					}
				}
				foreach (Guid guid in screensToChange)
				{
					cps.TemplatesMapping[guid] = Guid.Empty;
				}
				BoardContext.Current.RemoveScreenHash(scrGuid);
				cps.RemoveTemplateFromOpenedTemplates(scrGuid);
			}

			if (cps.Location == LocationEnum.Local)
			{
				// The entry name is the guid's default string form plus ".bscr"; templates use the
				// same naming.
				Zipper.DeleteInZip(cps.Path, scrGuid + ".bscr");
			}
			else
			{
				BoardServerInterface.BoardServerInterface.DeleteScreen(cps.Path, scrGuid, scrType);
			}

			if (cps.HomeScreen == scrGuid)
			{
				if (cps.ScreenList.Count == 0)
				{
					cps.HomeScreen = Guid.Empty;
				}
				else
				{
					foreach (DictionaryEntry item in cps.ScreenList)
					{
						cps.HomeScreen = (Guid)item.Key;
						break;
					}
				}
			}

			// The capsule is saved after every delete that reaches this point.
			SaveCapsule(cps);
		}

		public static void ApplyScreenTemplateBasedOnScreenGuid(Capsule cps, Guid scrGuid)
		{
			if (cps.Screens.ContainsKey(scrGuid))
			{
				cps.Screens[scrGuid].PageDesigner.ApplyScreenTemplate();
			}
		}

		public static void ApplyScreenTemplateBasedOnTemplateGuid(Capsule cps, Guid templateGuid)
		{
			foreach (KeyValuePair<Guid, Screen> item in cps.Screens)
			{
				if (cps.TemplatesMapping[item.Key] == templateGuid)
				{
					item.Value.PageDesigner.ApplyScreenTemplate();
				}
			}
		}

        public static bool RenameScreen(Capsule cps, Screen screen, Guid scrGuid, GenericSerializableHashtable<Guid, string> screenList, string newName)
		{
			if (!BoardContext.Current.IsDesignMode)
			{
				throw new BoardClientException(Localize.Me("If you are in user mode you cannot perform this operation, please switch to design mode"));
			}

			if (!screenList.ContainsKey(scrGuid))
			{
                if (screen.ScreenType == ScreenType.Standard || screen.ScreenType == ScreenType.Print)
				{
					BoardMessageBox.Show("This screen does not exist.");
				}
				else
				{
					BoardMessageBox.Show("This mask does not exist.");
				}

				return false;
			}

			// An unchanged name returns false and nothing is saved.
			if (screenList[scrGuid] == newName)
			{
				return false;
			}

			// A new name must be unique across standard screens and masks, in both the saved file
			// and the in-memory lists.
			if (GetCapsuleItemsListSerialized(ScreenType.Standard).ContainsValue(newName)
				|| GetCapsuleItemsListSerialized(ScreenType.Template).ContainsValue(newName)
				|| cps.ScreenList.ContainsValue(newName)
				|| cps.ScreenTemplateList.ContainsValue(newName))
			{
				BoardMessageBox.Show("A screen or a mask with this name already exists in this capsule.");
				return false;
			}

			screenList[scrGuid] = newName;
			Screen scr = null;
			bool removeScreenFromOpendedScreens = false;

			// Records whether the screen was closed, because GetScreen below opens it; it is
			// closed again after the rename.
			if (!cps.Screens.ContainsKey(scrGuid) || cps.Screens[scrGuid] == null)
			{
				removeScreenFromOpendedScreens = true;
			}

			scr = GetScreen(cps, scrGuid, screen.ScreenType);

			//We dot update the screens reference inside sitemap and slidingmenu cash list only because they are 
			//release only when the client closes
			cps.SiteMapDefinition.UpdateNameRecursively(scr.Guid);
			cps.SlidingMenuStructure.UpdateNameRecursively(scr.Guid);

            if (scr.ScreenType == ScreenType.Standard || scr.ScreenType == ScreenType.Print)
			{
				cps.Screens[scrGuid].ScreenName = newName;
			}
			else
			{
				cps.Templates[scrGuid].ScreenName = newName;
			}

			//Only if not NotSavedYet
			if (!cps.NotYetSavedScreens.ContainsKey(scrGuid))
			{
				ScreenManager.Save(scr, cps, null);
			}

			if (removeScreenFromOpendedScreens)
			{
				cps.RemoveScreenFromOpenedScreens(scrGuid);
			}

			if (!cps.NotYetSavedScreens.ContainsKey(scrGuid))
			{
				SaveCapsule(cps);
			}


			return true;
		}

		public static bool RenameScreen(Capsule cps, Screen scr, string newName)
		{
			if (scr.ScreenName == newName)
			{
				return false;
			}

            if (scr.ScreenType == ScreenType.Standard || scr.ScreenType == ScreenType.Print)
			{
				return RenameScreen(cps, scr, scr.Guid, cps.ScreenList, newName);
			}

			return RenameScreen(cps, scr, scr.Guid, cps.ScreenTemplateList, newName);
		}

		#region Procedures methods

		public static TypedPair<Procedure, string> LoadProcedure(Capsule cps, CoreProcedure coreProcedure)
		{
            // Capsule-type procedures are stored in the capsule file, so an unsaved capsule is
            // saved first, which may show the save dialog. The proxy service skips this. Load,
            // deserialisation and CheckDatabaseProcedure failures all give null.
            if (coreProcedure.ProcedureType == ProcedureType.Capsule && string.IsNullOrEmpty(cps.Path) && BoardContext.Current.IsProxyService == false)
			{
				SaveCapsule(cps);
			}

			try
			{
				string procedureString = ProcedureManager.Load(cps, coreProcedure);
                Procedure retProc = SerializationHelper.DeserializeProcedureFromString(procedureString);
				CheckDatabaseProcedure(cps, coreProcedure, retProc);
                return new TypedPair<Procedure, string>(retProc, procedureString);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// If a procedure is in central capsule then change the default database of the procedure and child actions with one from the capsule.
		/// Avoid the scenario if the procedure is from another database.
		/// </summary>
		/// <param name="cps">The capsule</param>
		/// <param name="cp">
		///     Procedure information
		///     (we use his attribute DefaultDatabase the capsule name information)
		///     At this point the ProcedureType should be ProcedureType.Database
		/// </param>
		/// <param name="procedureToCheck">The procedure to check for default databse we use his attribute DefaultDatabase</param>
		public static void CheckDatabaseProcedure(Capsule cps, CoreProcedure cp, Procedure procedureToCheck)
		{
			// Only Database procedures whose stored default differs are changed. Every action's
			// DatabaseName is rewritten, and the result is persisted when cps is given.
			if (procedureToCheck != null && procedureToCheck.DefaultDatabase != cp.DefaultDatabase && cp.ProcedureType == ProcedureType.Database)
			{
				procedureToCheck.DefaultDatabase = cp.DefaultDatabase;
				foreach (ActionsGroup act in procedureToCheck.AdvancedObservableDataModel.ObservableDataModel)
				{
					foreach (ISimpleAction item in act.ObservableCollection)
					{
						item.DatabaseName = cp.DefaultDatabase;
					}
				}

				if (cps != null)
				{
					SaveProcedure(cps, procedureToCheck, SerializationHelper.SerializeProcedureToString(procedureToCheck));
				}
			}
		}

		public static string LoadProcedureString(Capsule cps, CoreProcedure coreProcedure)
		{
            if (coreProcedure.ProcedureType == ProcedureType.Capsule && string.IsNullOrEmpty(cps.Path))
			{
				SaveCapsule(cps);
			}

			return ProcedureManager.Load(cps, coreProcedure);
		}

        public static CoreProcedure SaveProcedure(Capsule cps, Procedure procedure, string curProcedureString)
		{
			// saves the capsule first if new and not yet saved
            if (procedure.ProcedureType == ProcedureType.Capsule)
			{
				if (cps.Path == null)
				{
					SaveCapsule(cps);
				}

				// if the user click cancel
				if (cps.Path == null)
				{
					return null;
				}
			}

            ProcedureManager.Save(procedure, cps, curProcedureString);


			CoreProcedure newCoreProc = new CoreProcedure(procedure.Name, procedure.Description, procedure.DefaultDatabase, procedure.ProcedureType);
            if (procedure.ProcedureType == ProcedureType.Capsule)
			{
				// Replacing by name keeps at most one ProceduresList entry per procedure name.
				cps.ProceduresList.RemoveAll(x => x.Name == newCoreProc.Name);
				cps.ProceduresList.Add(newCoreProc);
				SaveCapsule(cps);
			}

			return newCoreProc;
		}

		public static void DeleteProcedure(Capsule cps, CoreProcedure procedure)
		{
            // Only Capsule procedures are tracked in ProceduresList, so only they are checked,
            // removed from it, and trigger a capsule save.
            if (procedure.ProcedureType == ProcedureType.Capsule && !cps.ProceduresList.Contains(procedure))
			{
				return;
			}

            if (procedure.ProcedureType == ProcedureType.Capsule)
			{
				cps.ProceduresList.Remove(procedure);
			}

			ProcedureManager.DeleteFromCapsule(cps, procedure);

            if (procedure.ProcedureType == ProcedureType.Capsule)
			{
				SaveCapsule(cps);
			}
		}

		#endregion

		public static Guid AddMedia(Capsule cps, string filePath)
		{
			// attaching a file requires that the capsule is saved on file system: we cause a saveAs, if necessary
			if (cps.Path == null)
			{
				// Guid.Empty means the user declined or cancelled the save.
				if (ServiceLocator.MessageBoxService.Show("The capsule has to be saved in order to perform this operation. Save now?", "Save Required", MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
				{
					return Guid.Empty;
				}
				SaveCapsule(cps);
				if (cps.Path == null)
				{
					return Guid.Empty;
				}
			}

			Guid resMediaGuid = MediaMetaDataManager.AddMedia(cps, filePath, false);
			SaveCapsule(cps);
			return resMediaGuid;
		}

		public static void DeleteMedia(Capsule cps, Guid guid)
		{
			MediaMetaDataManager.DeleteMedia(cps, guid);
			SaveCapsule(cps);
		}

		public static void GetMedia(Capsule cps, Guid guid)
		{
			MediaMetaDataManager.GetMedia(cps, guid);
		}
	}
}
