/*
 * Maps each procedure to an entry path of the form "Procedures/<name>[#!!#<description>].bpr" and
 * sends load, save and delete to one of three stores: a local capsule's zip archive, the server
 * for a remote capsule, or the server for a database. Resolving a filename first copies the
 * matching Description from the capsule's procedure list or the database's procedure names onto
 * the procedure, so the path matches the stored entry. Save checks the capsule and the security
 * analysis before writing anything.
 */
using Procedures;
using BoardSharedStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using BoardServerInterface;
using System.Windows;

namespace BoardCapsuleManager
{
    public static class ProcedureManager
    {
        /// <summary>
        /// The separator is left out when description equals name, so ("Sales","Sales") gives
        /// "Sales" while ("Sales","Monthly") gives "Sales#!!#Monthly".
        /// </summary>
        private static string GetProcedureFileName(string name, string description)
        {
            if (description == name)
            {
                return name;
            }
            else
            {
                return name + "#!!#" + description;
            }
        }
        /// <summary>
        /// Any other case returns the empty string, giving the path "Procedures/.bpr". That
        /// includes a capsule procedure with a null capsule and a database procedure whose server
        /// lookup throws.
        /// </summary>
        private static string GetProcedureFileName(Capsule cps, CoreProcedure cp)
        {
            if (cps != null && cp.ProcedureType == ProcedureType.Capsule)
            {
                return GetCapsuleProcedureFilename(cp, cps);

            }
            else if (cp.ProcedureType == ProcedureType.Database)
            {
                // Any exception from the server call is swallowed here and the empty fallback
                // below is used.
                try
                {
                    List<string> list = BoardServerInterface.BoardServerInterface.GetDatabaseProcedures(cp.DefaultDatabase);
                    return GetDatabaseProcedureFilename(cp, list);

                }
                catch
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// This overwrites cp.Description with the first capsule procedure of the same name. With
        /// no capsule or no match, the existing description is kept.
        /// </summary>
        public static string GetCapsuleProcedureFilename(CoreProcedure cp, Capsule cps)
        {
            if (cps != null)
            {
                var curProc = cps.ProceduresList.FirstOrDefault(x => x.Name == cp.Name);
                if (curProc != null)
                {
                    cp.Description = curProc.Description;
                }
            }
            return GetProcedureFileName(cp.Name, cp.Description);
        }

        /// <summary>
        /// Each server name is split at its first "#!!#". For "Sales#!!#Monthly" the index is 5, so
        /// the name is "Sales" and the description is Substring(9, 16-5-4=7) = "Monthly". A name
        /// without the separator, or starting with it (index 0), serves as its own description.
        /// </summary>
        public static string GetDatabaseProcedureFilename(CoreProcedure cp, List<string> list)
        {
            if (list != null)
            {
                foreach (string name in list)
                {
                    string temporaryName;
                    string description;
                    int index = name.IndexOf("#!!#");
                    if (index > 0)
                    {
                        temporaryName = name.Substring(0, index);
                        description = name.Substring(index + 4, name.Length - index - 4);
                    }
                    else
                    {
                        temporaryName = name;
                        description = name;
                    }
                    if (temporaryName == cp.Name)
                    {
                        // This writes onto the caller's procedure, and the first match wins.
                        cp.Description = description;
                        break;
                    }
                }

            }
            // With a null list or no match, the procedure's current description decides the
            // filename.
            return GetProcedureFileName(cp.Name, cp.Description);
        }
        #region Public methods

        /// <summary>
        /// Capsule procedures need a non-null capsule here, since its Location is read. Resolving
        /// the path for a database procedure already calls the server once.
        /// </summary>
        public static void DeleteFromCapsule(Capsule cps, CoreProcedure procedure)
        {
            string filePath = GetProcedurePath(cps, procedure);
            if (procedure.ProcedureType == ProcedureType.Capsule)
            {
                if (cps.Location == BoardUtilities.LocationEnum.Local)
                    Zipper.DeleteInZip(cps.Path, filePath);
                else
                    BoardServerInterface.BoardServerInterface.DeleteCapsuleProcedure(cps.Path, filePath);
            }
            else
            {
                BoardServerInterface.BoardServerInterface.DeleteDatabaseProcedure(procedure.DefaultDatabase, filePath);
            }

        }

        /// <summary>
        /// This returns the serialized procedure text. Local capsules read it from the zip entry,
        /// and remote capsules and databases return the server's string directly.
        /// </summary>
        public static string Load(Capsule cps, CoreProcedure coreProcedure)
        {
            string filePath = GetProcedurePath(cps, coreProcedure);
            string serializedCoreProcedure;
            if (coreProcedure.ProcedureType == ProcedureType.Capsule)
            {
                // The deserialization time is stamped for capsule procedures only, before the
                // read, whether the capsule is local or remote.
                coreProcedure.DeserializedDateTime = DateTime.Now;
                if (cps.Location == BoardUtilities.LocationEnum.Local)
                {
                    using (Stream curStream = Zipper.ReadFromZip(cps.Path, filePath))
                    {
                        serializedCoreProcedure = BoardUtilities.SerializationHelper.FromStreamToString(curStream);
                    }
                }
                else
                {
                    return BoardServerInterface.BoardServerInterface.LoadCapsuleProcedure(cps.Path, filePath);

                }
            }
            else
            {
                return BoardServerInterface.BoardServerInterface.LoadDatabaseProcedure(coreProcedure.DefaultDatabase, filePath);
            }
            return serializedCoreProcedure;
        }

        
        public static string GetProcedurePath(Capsule cps, CoreProcedure coreProcedure)
        {
            return GetProcedurePath(GetProcedureFileName(cps, coreProcedure));
        }

        public static string GetProcedurePath(string filename)
        {
            // For example, "Sales#!!#Monthly" becomes "Procedures/Sales#!!#Monthly.bpr".
            return "Procedures/" + filename + ".bpr";
        }

        #region Save methods

        /// <summary>
        /// The filename comes from the procedure's own Name and Description, with no server lookup.
        /// Local capsules get a freshly serialized stream, while remote capsules and databases
        /// receive curProcedureString as given.
        /// </summary>
        public static void Save(Procedure procedure, Capsule cps, string curProcedureString)
        {

            if (cps != null && cps.Path == null && procedure.ProcedureType == ProcedureType.Capsule)
            {
                throw new BoardClientException(BoardUtilities.Globalization.Localize.Me("The capsule is not yet saved."));
            }

            // The analysis runs for every save, but it only blocks capsule procedures headed for a
            // local capsule.
            bool isSecurityCritical = ProcedureAnalyzer.Analyze(cps, procedure, false).SecurityCritical;
            if (isSecurityCritical && procedure.ProcedureType == ProcedureType.Capsule && cps.Location == BoardUtilities.LocationEnum.Local)
            {
                throw new BoardClientException(BoardUtilities.Globalization.Localize.Me("Cannot save the procedure because it contains critical security actions.\r\nYou must save it in a remote capsule or in a database."), ExceptionTypeEnum.Error);
            }

            try
            {
                string filename = GetProcedureFileName(procedure.Name, procedure.Description);
                string filePath = GetProcedurePath(filename);
                if (procedure.ProcedureType == ProcedureType.Capsule)
                {
                    if (cps.Location == BoardUtilities.LocationEnum.Local)
                    {
                        using (Stream serializedStream = BoardUtilities.SerializationHelper.SerializeProcedureToStream(procedure))
                        {
                            // The stream is rewound so the zip entry is written from its first
                            // byte.
                            if (serializedStream.CanSeek)
                                serializedStream.Position = 0;
                            Zipper.WriteInZip(serializedStream, cps.Path, filePath, true);
                            serializedStream.Flush();
                        }
                    }
                    else
                    {
                        BoardServerInterface.BoardServerInterface.SaveCapsuleProcedure(cps.Path, filePath, curProcedureString);

                    }
                }
                else
                {
                    BoardServerInterface.BoardServerInterface.SaveDatabaseProcedure(procedure.DefaultDatabase, filePath, curProcedureString);
                }
            }
            catch (Exception ex)
            {
                // Board exceptions propagate unchanged. Any other failure is reported in a message
                // box and the method returns normally, so the caller cannot tell the save failed.
                if (ex is BoardException)
                {
                    throw;
                }
                else
                {
                    BoardUtilities.BoardMessageBox.Show("Cannot save procedure.");
                }
            }
        }

        #endregion

        #endregion
    }
}
