namespace SoldeNia.WPF.Infrastructure.Settings;

public class RectJsonConverter
{
}
