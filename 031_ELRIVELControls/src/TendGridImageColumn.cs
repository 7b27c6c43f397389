/*
 * A read-only grid column whose display element is the Image object stored in the row under the
 * column key; it supplies no editing element and no value for editing.
 */
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    public class TendGridImageColumn:TendGridBoundColumn
    {
        public TendGridImageColumn()
            : base()
        {
            this.BindingTarget = TextBox.TextProperty;
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        protected override FrameworkElement GenerateElement(TendGridCell cell, object dataItem)
        {
            RowData rd = dataItem as RowData;
            // The stored value itself becomes the element, so a value that is not an Image gives
            // null.
            Image image = rd[key] as Image;
            return image;
           
        }

        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
            return null;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            return null;
        }
    }
}
