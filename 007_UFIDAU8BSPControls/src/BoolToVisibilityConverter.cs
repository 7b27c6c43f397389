/*
 * Maps a bool to Visibility, and setting Inverted flips which value shows the element.
 */
using System;
using System.Windows;

namespace UFIDA.U8.BSP.Controls
{
    public class BoolToVisibilityConverter : ValueConverter<Visibility, bool>
    {
        public override Visibility Convert(bool value)
        {
            return value ^ Inverted ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool Inverted { get; set; }
    }
}
