namespace SoldeNia.WPF.Infrastructure.Versioning;

public class SoldeNiaVersion
{
}
