/*
 * Loads and saves a capsule's screens and checks them for unsaved changes. Serialized screens are
 * read and written as {guid}.bscr entries in a local capsule zip, or through the server interface.
 * Change detection rests on a SHA-1 hash of the serialized screen: Load records it through
 * AdjustRatio, Save records it before writing, and SaveIsNeeded compares a fresh hash with the
 * stored one. The serialized stream produced while hashing travels in the same pair as the hash
 * and is reused for writing, so responsibility for disposing it moves with that pair. When stored
 * XAML cannot be parsed, Load offers a repair path.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using BoardBaseClasses;
using BoardClientLibrary;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardCapsuleManager
{
    public static class ScreenManager
    {
        /// <summary>
        /// Template screens are left unadjusted, and their hash unrecorded, unless
        /// doAdjustMaskAspectRatio is set. Every other screen gets either the strategy's applied
        /// ratio or null, and its hash is then re-recorded so the adjustment is not later seen as
        /// an unsaved change.
        /// </summary>
        private static void AdjustRatio(Capsule cps, Screen loadedScreen, bool doAdjustMaskAspectRatio)
        {
            if(loadedScreen.ScreenType == ScreenType.Template && !doAdjustMaskAspectRatio)
                return;
            if(loadedScreen.AspectRatioStrategy != AdjustRatioStrategy.DoNotAdjust)
                loadedScreen.ScreenRatioApplied = BoardClientUtils.AdjustRatio(loadedScreen, loadedScreen.AspectRatioStrategy);
            else
                loadedScreen.ScreenRatioApplied = null;

            RecalculateHashCode(cps, loadedScreen);
        }

        #region Public methods


        /// <summary>
        /// Load a screen into the given capsule.
        /// </summary>
        /// <param name="cps">The capsule to load the screen in.</param>
        /// <param name="screenGuid">The Guid of the screen.</param>
        public static Screen Load(Capsule cps, Guid screenGuid, bool doAdjustMaskAspectRatio)
        {
            try
            {
                
                Screen loadedScreen;
                DateTime dateTime;

                try
                {
                    MouseManager.SetWait();
                    using (var serializedStream = GetLoadScreenStream(cps, screenGuid, out dateTime))
                    {
                        loadedScreen = BoardUtilities.SerializationHelper.DeserializeScreenFromStream(serializedStream);
                    }

                    BoardUtilities.Utils.CleanScreen(loadedScreen);
                    // Local capsules stamp the time of the read, while remote ones use the time
                    // returned by the server.
                    loadedScreen.DeserializedDateTime = dateTime;

                    //Manage pager initial selected elements.
                    BoardClientUtils.ManagePagerInitialSelectedElement(loadedScreen);

                    loadedScreen.OriginalSelection = loadedScreen.Filters;

                    AdjustRatio(cps, loadedScreen, doAdjustMaskAspectRatio);

                    return loadedScreen;

                }
                catch (XamlParseException)
                {
                    // The wait cursor is cleared before any message box is shown.
                    MouseManager.SetToNull();

                    // A capsule saved by a newer system version is not offered a repair; the user
                    // is told, and null is returned.
                    if (BoardUtilities.Utils.GetSystemVersion() < cps.SystemVersion)
                    {
                        BoardMessageBox.Show("The screen has been saved with a newer version of Board and cannot be opened with the current version", "Invalid Screen Version",
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return null;
                    }

                    var repairAnswer = BoardMessageBox.Show("The screen is not readable. Do you want to attempt a repair?", "Corrupted Screen",
                        MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (repairAnswer == MessageBoxResult.Yes)
                    {
                        MouseManager.SetWait();
                        // Repaired screens skip CleanScreen and the pager selection step of the
                        // normal path, but still get ratio adjustment, a notification and
                        // OriginalSelection.
                        var loadedScr = RepairScreen(cps, screenGuid);
                        if(loadedScr != null)
                            AdjustRatio(cps, loadedScr, doAdjustMaskAspectRatio);
                        if (loadedScr != null)
                            WorkspaceCommands.ShowNotification.Execute(new Notification("Repair operation completed."), Application.Current.MainWindow);

                        if (loadedScr != null)
                            loadedScr.OriginalSelection = loadedScr.Filters;

                        return loadedScr;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Re-reads the stored stream as text and tries RepairV2 first, falling back to Repair with
        /// Deserializer as the parse callback. A result is accepted only if it is a Screen with a
        /// PageDesigner and a non-empty Guid; otherwise null is returned.
        /// </summary>
        private static Screen RepairScreen(Capsule cps, Guid screenGuid)
        {
            string serializedScreen;
            DateTime dateTime;
            using (var serializedStream = GetLoadScreenStream(cps, screenGuid, out dateTime))
            {
                serializedScreen = SerializationHelper.FromStreamToString(serializedStream);
            }
            var loadedScreen = XAMLFixer.RepairV2(serializedScreen) as Screen;
            if (loadedScreen == null)
                loadedScreen = (Screen)XAMLFixer.Repair(serializedScreen, Deserializer);
            if(loadedScreen == null || loadedScreen.PageDesigner == null || loadedScreen.Guid == Guid.Empty)
                return null;
            else
            {
                loadedScreen.DeserializedDateTime = dateTime;
                return loadedScreen;
            }
        }

        /// <summary>
        /// Adapts the string deserializer to the callback shape that Repair expects.
        /// </summary>
        private static object Deserializer(string serializedObject)
        {
            return SerializationHelper.DeserializeScreenFromString(serializedObject);
        }

        /// <summary>
        /// Opens the serialized screen for the capsule's location; both callers dispose the
        /// returned stream through using.
        /// </summary>
        private static Stream GetLoadScreenStream(Capsule cps, Guid screenGuid, out DateTime dateTime)
        {
            if (cps.Location == BoardUtilities.LocationEnum.Local)
            {
                dateTime = DateTime.Now;
                return Zipper.ReadFromZip(cps.Path, screenGuid.ToString() + ".bscr");
            }
            else
            {
                return BoardServerInterface.BoardServerInterface.GetScreen(cps.Path, screenGuid, out dateTime);
            }
        }


        /// <summary>
        /// Recalculate the hashcode for the screen. This method must be called when the AspectRatio has been adjusted. 
        /// </summary>
        /// <param name="cps"></param>
        /// <param name="loadedScreen"></param>
        private static void RecalculateHashCode(Capsule cps, Screen loadedScreen)
        {
            BoardContext.Current.AddScreenHash(loadedScreen.Guid, CalculateScreenHash(loadedScreen));
        }

        /// <summary>
        /// Save a screen into the given capsule.
        /// </summary>
        /// <param name="scr">The screen to save.</param>
        /// <param name="cps">The capsule in which save the screen.</param>
        public static bool Save(Screen scr, Capsule cps, TypedPair<string, Stream> hashResult)
        {
            if (cps.Path == null)
            {
                throw new BoardClientException(BoardUtilities.Globalization.Localize.Me("The capsule is not yet saved."));
            }

            if (!BoardContext.Current.CheckChanges && scr.ScreenType != ScreenType.Personal)
            {
                return false;
            }


            if (!BoardContext.Current.IsDesignMode && scr.ScreenType != ScreenType.Personal)
            {
                throw new BoardClientException(BoardUtilities.Globalization.Localize.Me("If you are in user mode you cannot perform this operation, please switch to design mode"), ExceptionTypeEnum.Error);
            }

            // Storing a new resolution changes the serialized content, so any supplied stream is
            // closed and the hash and stream are recomputed.
            if (scr.ScreenResolution.Width != SystemParameters.PrimaryScreenWidth || scr.ScreenResolution.Height != SystemParameters.PrimaryScreenHeight)
            {
                scr.ScreenResolution = new Size(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
                if (hashResult != null && hashResult.Second != null)
                    hashResult.Second.Close();
                hashResult = CalculateScreenHashReturningStream(scr);
            }

            if (hashResult == null)
                hashResult = CalculateScreenHashReturningStream(scr);

            // The hash is recorded before writing, so later SaveIsNeeded calls compare against
            // what is being saved.
            BoardContext.Current.AddScreenHash(scr.Guid, hashResult.First);

            BoardContext.PurgeWrongPages(scr);

            if (cps.Location == BoardUtilities.LocationEnum.Local)
            {
                using (hashResult.Second)
                {
                    // Hashing read the stream to its end, so it is rewound before the zip write;
                    // the using block then disposes it.
                    hashResult.Second.Position = 0;
                    Zipper.WriteInZip(hashResult.Second, cps.Path,
                        scr.Guid + ".bscr", true);
                    hashResult.Second.Flush();
                }
            }
            else
            {
                // The server path receives the same stream, and this method does not dispose it.
                BoardServerInterface.BoardServerInterface.SaveScreen(scr.Guid, hashResult.Second, cps.Path);
            }


            return true;
        }

        /// <summary>
        /// Check whether the screen can be closed, asking to save pending changes if needed.
        /// </summary>
        /// <param name="scr">The screen which perform the operation.</param>
        /// <param name="cps">The capsule.</param>
        public static bool CanClose(Screen scr, Capsule cps)
        {
            if (!BoardClientUtils.CheckPendingDataEntry(scr))
            {
                return false;
            }

            if (scr.IsExecutingLayouts)
            {
                return false;
            }

            var saveRes = SaveIsNeeded(scr, cps);
            if (saveRes.First)
            {
                // This is non-null because SaveIsNeeded returns a hash pair whenever it reports
                // that a save is needed; the finally block disposes the stream on every path.
                Stream serializedScreen = saveRes.Second.Second;
                try
                {
                    var result = BoardUtilities.BoardMessageBox.Show(
                            String.Format(BoardUtilities.Globalization.Localize.Me("Save changes to screen '{0}'?"), scr.ScreenName),
                            BoardUtilities.Globalization.Localize.Me("Close"), MessageBoxButton.YesNoCancel, MessageBoxImage.Question, false);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Saving happens in design mode, so a switch is attempted. If the switch
                        // does not take effect, the user can only discard and close (Yes) or keep
                        // the screen open (No).
                        if (!BoardContext.Current.IsDesignMode)
                        {
                            WorkspaceCommands.DesignMode.Execute(null, Application.Current.MainWindow);
                        }
                        if (!BoardContext.Current.IsDesignMode)
                        {
                            var resultNotYesOrCancel = BoardUtilities.BoardMessageBox.Show(
                                    String.Format(BoardUtilities.Globalization.Localize.Me("The screen '{0}' cannot be saved in play mode.\r\n\r\nClose and discard changes?"), scr.ScreenName),
                                    BoardUtilities.Globalization.Localize.Me("Close"), MessageBoxButton.YesNo, MessageBoxImage.Question, false);
                            if (resultNotYesOrCancel == MessageBoxResult.No)
                            {
                                return false;
                            }
                            return true;
                        }
                        // The precomputed hash and stream are reused for the save. If the screen
                        // is still listed as not yet saved afterwards, the save did not complete,
                        // so closing is refused.
                        CapsuleManager.SaveScreen(cps, scr, saveRes.Second);
                        if (cps.NotYetSavedScreens.ContainsKey(scr.Guid))
                        {
                            return false;
                        }
                    }
                    // Answering No falls through to return true, closing without saving.
                    if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
                finally
                {
                    if(serializedScreen!=null)
                        serializedScreen.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Tells whether the screen differs from its last recorded state. When it does, it also
        /// returns the fresh hash and serialized stream, so the caller can save without serializing
        /// again. A non-personal screen with change tracking off never needs a save; a capsule with
        /// no path, or a screen with no recorded hash, always does. When the hashes match, the
        /// stream is closed here and the result is false with null.
        /// </summary>
        private static TypedPair<bool, TypedPair<string, Stream>> SaveIsNeeded(Screen scr, Capsule cps)
        {
            if (!BoardContext.Current.CheckChanges && scr.ScreenType != ScreenType.Personal)
            {
                return new TypedPair<bool, TypedPair<string, Stream>>(false, null);
            }
            if (cps.Path == null)
            {
                return new TypedPair<bool, TypedPair<string, Stream>>(true, CalculateScreenHashReturningStream(scr));
            }
            else
            {
                if (BoardContext.Current.ContainsScreenHash(scr.Guid))
                {

                    var res = CalculateScreenHashReturningStream(scr);

                    if (BoardContext.Current.HasSameScreenHash(scr.Guid, res.First))
                    {
                        if (res.Second != null)
                            res.Second.Close();
                        return new TypedPair<bool, TypedPair<string, Stream>>(false, null);
                    }
                    return new TypedPair<bool, TypedPair<string, Stream>>(true, res);
                }
            }
            return new TypedPair<bool, TypedPair<string, Stream>>(true, CalculateScreenHashReturningStream(scr));

        }
        #endregion

        #region Private methods
        /// <summary>
        /// Serializes the screen with command bindings detached from every IHasCommandBindings
        /// child, and reattaches them in finally even when serialization throws. On success the
        /// caller owns the returned stream; on failure it is disposed before the exception is
        /// rethrown.
        /// </summary>
        public static TypedPair<string, Stream> CalculateScreenHashReturningStream(Screen scr)
        {
            foreach (var bcb in scr.PageDesigner.AllChildren.OfType<IHasCommandBindings>())
            {
                bcb.DetachCommands();
            }
            try
            {
                Stream serializedScreenStream = null;
                try
                {
                    serializedScreenStream = SerializationHelper.SerializeScreenToStream(scr);
                    if(serializedScreenStream.CanSeek)
                        serializedScreenStream.Position = 0;

                    var res = CalculateScreenHash(scr, serializedScreenStream);
                    return new TypedPair<string, Stream>(res, serializedScreenStream);
                }
                catch
                {
                    if (serializedScreenStream != null)
                        serializedScreenStream.Dispose();
                    throw;
                }
            }
            finally
            {
                foreach (var bcb in scr.PageDesigner.AllChildren.OfType<IHasCommandBindings>())
                {
                    bcb.AttachCommands();
                }
            }
        }

        /// <summary>
        /// A hash-only variant: the serialized stream is disposed once obtained, and any
        /// serialization exception propagates.
        /// </summary>
        public static string CalculateScreenHash(Screen scr)
        {
            string res;
            Stream serializedScreenStream = null;
            try
            {
                var hashResult = CalculateScreenHashReturningStream(scr);
                res = hashResult.First;
                serializedScreenStream = hashResult.Second;
            }
            finally
            {
                if (serializedScreenStream != null)
                    serializedScreenStream.Dispose();
            }
            return res;

        }
        /// <summary>
        /// Computes SHA-1 over the whole stream from its start and Base64-encodes it, so the
        /// 20-byte digest always becomes a 28-character string ending in one '='.
        /// </summary>
        private static string CalculateScreenHash(Screen scr, Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            using (var cryptoTransformSHA1 = System.Security.Cryptography.SHA1.Create())
            {
                var hash = cryptoTransformSHA1.ComputeHash(stream);
                return Convert.ToBase64String(hash);
            }
        }
        #endregion

    }

     
}
