namespace SymeBex.Messaging.Models;

/// <summary>
/// Sent when an output starts streaming, so that the exported outputs are published again.
/// </summary>
public class OutputAdded
{
}
