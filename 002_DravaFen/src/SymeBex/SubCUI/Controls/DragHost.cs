using System.Windows.Controls;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// The surface of the grid view on which the snap items are dragged.
    /// </summary>
    public class DragHost : Canvas
    {
    }
}
