using System.Windows;
using System.Windows.Controls;
using BoardClientLibrary.DataEntity;
using BoardCommunicationLayer;
using BoardSharedStructures;
using BoardSharedStructures.SpecialData;
using BoardUtilities;
using GalaSoft.MvvmLight.Messaging;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;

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

        public bool IsInTheSamePlace(BoardDataViewValue value)
        {
            return value.ColumnPosition == ColPosition && value.RowPosition == RowPosition;
        }




        public DataEntrySimulatedCell(BoardDataViewValue value)
        {

            ColPosition = value.ColumnPosition;
            RowPosition = value.RowPosition;
        }
    }
}
