/*
 * Defines the styles an editor can take and the contract an edit behavior must meet: supply its
 * control, apply editor properties, and move values and text between editor and control.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace UFIDA.U8.Controls
{
    public enum EditStyle
    {
        Text,
        Numeric,
        DateTime,
        Enum,
        Refer,
    }

    public interface IEditBehavior
    {
        FrameworkElement GetEditControl();
        void ApplyProperties(Editor editor);

        bool ManualSynch { get; }
        object GetEditValue(Editor editor);
        void SetEditValue(Editor editor, object value);
        string GetText(Editor editor);
        void SetText(Editor editor, string text);
    }
}
