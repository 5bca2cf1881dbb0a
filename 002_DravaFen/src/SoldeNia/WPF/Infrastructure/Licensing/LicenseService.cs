namespace SoldeNia.WPF.Infrastructure.Licensing;

public class LicenseService
{
}
