/*
 * Broadcasts as plain text: instead of rendering pages, it appends each data row's body value to a
 * text file named after that row's address value, then launches the mailer through
 * LastElementReached. The other format hooks do nothing, GenerateCore reports success, and
 * CompletedOperation only completes the procedure action.
 */
using System;
using BoardSharedStructures;
using BoardUtilities;
using System.IO;

namespace BoardClientLibrary
{
    public class PrintManagerTxt : PrintManagerBase
    {
        Guid _guidBodyId = Guid.Empty;
        public PrintManagerTxt(Screen screen, Procedures.Action.ISyncronizedAction action)
        {
            m_action = action;
            m_screen = screen;
        }

      
        /// <summary>
        /// Stores the body column's block before calling the base Broadcast, whose render then
        /// triggers this class's ManageBroadcasting.
        /// </summary>
        public void Broadcast(string strPath, Guid guidDataViewID, Guid guidBlockID, string messageBody, Guid guidBodyBlockId)
        {
            _guidBodyId = guidBodyBlockId;
            this.Broadcast(strPath, guidDataViewID, guidBlockID, messageBody);
        }

        protected override void ManageBroadcasting(object sender, EventArgs e)
        {
            try
            {
                m_screen.PageDesigner.DesignerRendered -= new EventHandler(ManageBroadcasting);

                MouseManager.SetWait();

                m_dwFoPagination = FindDWForPagination(m_guidDataViewID);

                int iCol = -1;
                int bodyCol = -1;
                // Unlike the base scan, this loop does not stop at a match, so the last column
                // matching each block wins.
                for (int i = 0; i < m_dwFoPagination.Result.SpreadColAttributes.GetLength(0); i++)
                {
                    if (m_dwFoPagination.Result.SpreadColAttributes[i] != null)
                    {
                        if (m_dwFoPagination.Result.SpreadColAttributes[i].BlockID == m_guidBlockID)
                            iCol = i;
                        if (m_dwFoPagination.Result.SpreadColAttributes[i].BlockID == this._guidBodyId)
                            bodyCol = i;
                    }
                }

                if (iCol != -1)
                {
                    // Rows from 2 onward are written; rows with no body column or a null body
                    // create no file, and an existing file is appended to rather than replaced.
                    for (int i = 2; i < ((object[,])m_dwFoPagination.Result.Values).GetLength(0); i++)
                    {
                        var pathFile = this.BroadcastingFileCreationPath + '\\' + ((object[,])m_dwFoPagination.Result.Values)[i, iCol] + this.GetExtension();

                        var body = bodyCol != -1 ? ((object[,])m_dwFoPagination.Result.Values)[i, bodyCol] : null;
                        if (bodyCol != -1 && body != null)
                        {
                            File.AppendAllText(pathFile, body.ToString());
                        }
                    }
                }
                // Runs even when the address column is missing, so the mailer still starts.
                LastElementReached();
            }
            catch (Exception ex)
            {
                MouseManager.SetToNull();
                BoardMessageBox.Show(ex.Message);
                if (m_action != null)
                {
                    m_action.StepFailedMessage = ex.Message;
                }
                NotifyProcedureActionCompleted();
            }
        }

        public override string GetExtension()
        {
            return ".TXT";
        }

        protected override void NewFile()
        {
           
        }

        protected override bool GenerateCore()
        {
            return true;
        }

        protected override void CloseApplication()
        {
           
        }

        protected override void CompletedOperation()
        {
            NotifyProcedureActionCompleted();
        }
    }
}
