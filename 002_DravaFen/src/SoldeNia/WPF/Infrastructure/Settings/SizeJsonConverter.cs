namespace SoldeNia.WPF.Infrastructure.Settings;

public class SizeJsonConverter
{
}
