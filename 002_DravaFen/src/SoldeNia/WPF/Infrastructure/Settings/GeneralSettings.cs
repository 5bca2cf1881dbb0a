/*
 * Carries a ClientIOService instance as one settable property of general settings.
 */
using DravaFen.Features.ClientIO;

namespace SoldeNia.WPF.Infrastructure.Settings;

public class GeneralSettings
{
    public ClientIOService ClientIOService { get; set; }
}
