/*
 * Records a view value's row and column position so later values can be matched against it by
 * place; DeltaTotal pairs a change amount with a total.
 */
using System.Windows;
using System.Windows.Controls;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardClientLibrary
{
    internal class DeltaTotal
    {
        public double DeltaChange;
        public BoardDataViewValue Total;
    }

    public class DataEntrySimulatedCell
    {

        public int RowPosition { get; private set; }
        public int ColPosition { get; private set; }

        /// <summary>
        /// Matching uses position only, so any value at the same row and column counts as the same
        /// place.
        /// </summary>
        public bool IsInTheSamePlace(BoardDataViewValue value)
        {
            return value.ColumnPosition == ColPosition && value.RowPosition == RowPosition;
        }




        /// <summary>
        /// Position is copied once here and cannot change afterwards.
        /// </summary>
        public DataEntrySimulatedCell(BoardDataViewValue value)
        {

            ColPosition = value.ColumnPosition;
            RowPosition = value.RowPosition;
        }
    }
}
