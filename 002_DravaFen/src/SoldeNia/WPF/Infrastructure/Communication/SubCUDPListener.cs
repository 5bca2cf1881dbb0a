namespace SoldeNia.WPF.Infrastructure.Communication;

public class SubCUDPListener
{
}
