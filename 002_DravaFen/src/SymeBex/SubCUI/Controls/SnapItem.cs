namespace SymeBex.SubCUI.Controls;

public class SnapItem
{
}
