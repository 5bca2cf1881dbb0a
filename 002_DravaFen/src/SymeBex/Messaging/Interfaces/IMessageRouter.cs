namespace SymeBex.Messaging.Interfaces;

/// <summary>
/// Routes the program's messages; registered in the container for whoever resolves it.
/// </summary>
public interface IMessageRouter
{
}
