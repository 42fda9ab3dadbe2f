/*
 * Manages a capsule's print templates, held in its PrintTemplateList under Guid keys, where each
 * template pairs page settings with a list of cells. CreateEmptyPrintTemplate builds a default
 * template through AddPrintTemplate and makes it the capsule's selected one. Every method resets
 * the mouse cursor in a finally block, including the two that never set it to wait. Every catch
 * rethrows the exception it caught.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Windows.Markup;
using BoardSharedStructures;
using BoardUtilities;
using BoardClientLibrary;



namespace BoardCapsuleManager
{
    public class PrintTemplateManager
    {
        #region Public methods

        /// <summary>
        /// Inserts with Add, unlike UpdatePrintTemplate, which assigns through the indexer; the
        /// caller supplies the Guid.
        /// </summary>
        public static void AddPrintTemplate (Capsule cps, TemplatePageContent templatePage, List<TemplateCellContent> templateCells, Guid guid)
        {
            try
            {
                MouseManager.SetWait();
                //Add TemplateData in the list presents in capsule.
                PrintTemplateData template = new PrintTemplateData(templatePage, templateCells);
                cps.PrintTemplateList.Add(guid, template);                
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Six default cells are built and passed in this order: header left, centre and right,
        /// then footer left, centre and right.
        /// </summary>
        public static void CreateEmptyPrintTemplate (Capsule cps)
        {
            TemplatePageContent templatePage = new TemplatePageContent();
            TemplateCellContent headerLeft = new TemplateCellContent();
            TemplateCellContent headerCentered = new TemplateCellContent();
            TemplateCellContent headerRight = new TemplateCellContent();
            TemplateCellContent footerLeft = new TemplateCellContent();
            TemplateCellContent footerCentered = new TemplateCellContent();
            TemplateCellContent footerRight = new TemplateCellContent();

            BoardClientLibrary.ReportingUtilities.SetHeaderDefaultsValues(headerLeft, headerCentered, headerRight);
            BoardClientLibrary.ReportingUtilities.SetFooterDefaultsValues(footerLeft, footerCentered, footerRight);
            Guid guid = Guid.NewGuid();
            AddPrintTemplate(cps, templatePage, new List<TemplateCellContent>() { headerLeft, headerCentered, headerRight, footerLeft, footerCentered, footerRight }, guid);

            // The new template becomes the selected one only after it has been added to the list.
            cps.SelectedPrintTemplate = guid;
        }

        public static void UpdatePrintTemplate(Capsule cps, TemplatePageContent templatePage, List<TemplateCellContent> templateCells, Guid guid)
        {
            try
            {
                MouseManager.SetWait();
                //Add TemplateData in the list presents in capsule.
                PrintTemplateData template = new PrintTemplateData(templatePage, templateCells);
                // Assigns by key, replacing whatever template is stored under this Guid.
                cps.PrintTemplateList[guid] = template;
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Removes the entry by key; SelectedPrintTemplate is left untouched even if it pointed at
        /// this template.
        /// </summary>
        public static void DeletePrintTemplate (Capsule cps, Guid guid)
        {
            try
            {
                //Delete the template in list presents in capsule.
                cps.PrintTemplateList.Remove(guid);
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        public static PrintTemplateData GetPrintTemplate (Capsule cps, Guid guid)
        {
            try
            {
                if (cps.PrintTemplateList.ContainsKey(guid))
                {
                    return cps.PrintTemplateList[guid];
                }
                // An unknown Guid yields null rather than an exception.
                return null;
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        #endregion

    }
}
