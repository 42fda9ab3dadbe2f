/*
 * Hard-copy printing that produces no file. GenerateCore hands the screen, job settings and print
 * dialog to a new HardCopyPrint. Print starts paged printing and then notifies the synchronized
 * action. GetExtension and NewFile throw NotSupportedException because there is no output file to
 * name or reset.
 */
using System;
using BoardSharedStructures;
using BoardUtilities;
using System.Windows.Controls;

namespace BoardClientLibrary
{
    public class PrintManagerHardCopy : PrintManagerBase, IDisposable
    {
        private BoardPrintJobSettings m_settings;
        private PrintDialog m_printingDlg;
 
        public PrintManagerHardCopy(Screen screen, BoardPrintJobSettings settings, PrintDialog printingDlg, Procedures.Action.ISyncronizedAction action)
        {
            // m_action and m_screen are inherited fields that the base class and
            // NotifyProcedureActionCompleted work with.
            m_action = action;
            m_screen = screen;
            m_settings = settings;
            m_printingDlg = printingDlg;
        }

        public override string GetExtension()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Unlike PrintManagerRTF.Print, this does not check base.Print first, and it reports true
        /// after notifying the action whatever the printing outcome.
        /// </summary>
        public override bool Print()
        {
            StartPagerPrinting();
            NotifyProcedureActionCompleted();
            return true;
        }
        protected override void NewFile()
        {
            throw new NotSupportedException();
        }

        protected override bool GenerateCore()
        {
            // A fresh HardCopyPrint is made on each call, so nothing carries over between runs.
            HardCopyPrint printManager = new HardCopyPrint();
            printManager.PrintCore(m_screen, m_settings, m_printingDlg);
            return true;
        }

        protected override void CloseApplication()
        {
        }

        protected override void CompletedOperation()
        {
            // Only the mouse cursor is reset once the operation completes.
            MouseManager.SetToNull();
        }

        public void Dispose()
        {
        }
    }
}
