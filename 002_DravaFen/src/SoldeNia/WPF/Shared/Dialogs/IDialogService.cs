using System.Windows;

namespace SoldeNia.WPF.Shared.Dialogs;

/// <summary>
/// Shows messages to the user, so view models don't open windows themselves.
/// </summary>
public interface IDialogService
{
    /// <summary>
    /// Shows the message with its caption and buttons, and returns the button the user chose.
    /// </summary>
    MessageBoxResult ShowDialog(string message, string caption, MessageBoxButton button);
}
