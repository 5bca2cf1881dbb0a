/*
 * Has no members; InputMonitorService passes instances of it in SelectedInputTypeChanged.
 */
namespace SymeBex.FenreRia.Interfaces;

public interface IPreviewInputVM
{
}
