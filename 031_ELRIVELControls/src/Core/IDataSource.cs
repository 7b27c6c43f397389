using System.Collections.ObjectModel;
using System.Windows;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// A source of the grid's rows: DataSet XML, entity objects, arrays, XML or none.
    /// </summary>
    internal interface IDataSource
    {
        object GetData(int rowIndex, string columnKey, int bandLevel);
        object GetHiddenData(int rowIndex, string columnKey, int bandLevel);
        void SetData(int rowIndex, string columnKey, object value, TendGridDataChangedEventArgs Args);
        int GetCount();
        ObservableCollection<TendGridDataProperty> GetColumnsInfo();
        Style GetCellStyle(int rowIndex, string BindingPath, int bandLevel);
        Style GetColumnStyle(string BindingPath, int bandLevel);
        object GetSummary(string BingdingPath, int bandLevel);
    }
}
