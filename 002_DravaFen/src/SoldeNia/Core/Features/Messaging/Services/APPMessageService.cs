namespace SoldeNia.Core.Features.Messaging.Services;

/// <summary>
/// The program's message service, one for the whole program.
/// </summary>
public class APPMessageService
{
    public static APPMessageService Instance { get; } = new APPMessageService();
}
