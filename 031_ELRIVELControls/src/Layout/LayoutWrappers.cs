using System.Runtime.Serialization;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Serialisable stand-in for a border thickness in a saved panel layout (DragPanelInfo).
    /// Holds no WPF type, so a layout can be written and read without a UI.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ELRIVEL.Controls")]
    public class ThicknessWrapper
    {
    }

    /// <summary>
    /// Serialisable stand-in for a brush in a saved panel layout (DragPanelInfo).
    /// Holds no WPF type, so a layout can be written and read without a UI.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ELRIVEL.Controls")]
    public class BrushWrapper
    {
    }
}
