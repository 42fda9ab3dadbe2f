/*
 * Walks a FlowDocument's blocks depth-first and appends their Run elements to the caller's list,
 * in document order. ParseBlocks recurses through sections, list items and table cells and passes
 * each paragraph's inlines to ParseInlines, which recurses through spans. The list is never
 * cleared, so a second call on the same list appends the runs again.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace BoardClientLibrary
{
    public static class FlowDocumentUtils
    {
        /// <summary>
        /// Adds to a list the runs of text of some blocks, at any depth (sections, lists, tables, spans), in their order.
        /// </summary>
        public static void ParseBlocks(List<Run> runs, BlockCollection blocks)
        {
            // A block of any other kind, such as a BlockUIContainer, matches no branch and adds
            // nothing.
            foreach (Block block in blocks)
            {
                if (block is Paragraph)
                {
                    ParseInlines(runs, ((Paragraph)block).Inlines);
                }
                else if (block is Section)
                {
                    ParseBlocks(runs, ((Section)block).Blocks);
                }
                else if (block is List)
                {
                    foreach (ListItem item in ((List)block).ListItems)
                    {
                        ParseBlocks(runs, item.Blocks);
                    }
                }
                else if (block is Table)
                {
                    // Row groups, rows and cells are visited in collection order, so a table's
                    // runs come row by row.
                    foreach (TableRowGroup group in ((Table)block).RowGroups)
                    {
                        foreach (TableRow row in group.Rows)
                        {
                            foreach (TableCell cell in row.Cells)
                            {
                                ParseBlocks(runs, cell.Blocks);
                            }
                        }
                    }
                }
            }
        }

        private static void ParseInlines(List<Run> runs, InlineCollection inlines)
        {
            foreach (Inline inline in inlines)
            {
                if (inline is Run)
                {
                    // The Run itself is added, not a copy, so changing its Text changes the
                    // document.
                    runs.Add((Run)inline);
                }
                else if (inline is Span)
                {
                    // Bold, Italic, Underline and Hyperlink derive from Span, so their runs are
                    // reached here; LineBreak and other inlines are skipped.
                    ParseInlines(runs, ((Span)inline).Inlines);
                }
            }
        }
    }
}
