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

    /// <summary>
    /// Shows the view that createView makes, bound to dataContext, with OK and Cancel; true on OK.
    /// The view is made only when the dialog is shown.
    /// </summary>
    bool ShowDialog(Func<object> createView, object dataContext, string caption);
}
