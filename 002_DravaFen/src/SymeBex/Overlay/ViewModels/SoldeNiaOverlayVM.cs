using GalaSoft.MvvmLight;
using MLCHARGENLib;
using MPLATFORMLib;

namespace SymeBex.Overlay.ViewModels;

/// <summary>
/// The overlays of one channel's preview, drawn through the character generator: the project header
/// while it is shown or visible, the other overlays while they are visible, a line each.
/// </summary>
public class SoldeNiaOverlayVM : ObservableObject
{
    private const int LineHeight = 30;
    private readonly CoMLCharGenClass overlay = new();
    private readonly OverlayVM[] overlays;
    private readonly string[] itemIds;
    private readonly string[] drawnTexts;
    private bool isProjectHeaderShown;

    public SoldeNiaOverlayVM(IMPlugins preview, ShowProjectHeaderOverlayVM projectHeader, params OverlayVM[] others)
    {
        overlays = others.Prepend(projectHeader).ToArray();
        itemIds = new string[overlays.Length];
        drawnTexts = new string[overlays.Length];
        preview.PluginsAdd(overlay, 0);
        for (int i = 0; i < overlays.Length; i++)
        {
            int index = i;
            overlays[i].PropertyChanged += (s, e) => Draw(index);
        }
    }

    public bool IsProjectHeaderShown
    {
        get => isProjectHeaderShown;
        set
        {
            Set(ref isProjectHeaderShown, value);
            Draw(0);
        }
    }

    /// <summary>
    /// What is drawn for each overlay, the project header first; null where nothing is.
    /// </summary>
    public IReadOnlyList<string> DrawnTexts => drawnTexts;

    private void Draw(int index)
    {
        var item = overlays[index];
        string text = (item.IsVisible || (index == 0 && isProjectHeaderShown)) && !string.IsNullOrEmpty(item.Text) ? item.Text : null;
        lock (overlay)
        {
            if (text != null)
            {
                overlay.AddNewItem(text, 0, index * LineHeight, 0, 1, ref itemIds[index]);
            }
            else if (itemIds[index] != null)
            {
                overlay.RemoveItem(itemIds[index], 0);
                itemIds[index] = null;
            }
            drawnTexts[index] = text;
        }
    }
}
