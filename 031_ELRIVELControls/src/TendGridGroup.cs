/*
 * Holds the column key for one grouping level; the key is fixed at construction.
 */
namespace ELRIVEL.Controls
{
    public class TendGridGroup
    {
        string _columnkey;
        public TendGridGroup(string columnKey)
        {
            this._columnkey = columnKey;
        }
        public string ColumnKey
        {
            get { return _columnkey; }
        }
    }
}
