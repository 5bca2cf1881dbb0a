namespace SymeBex.FenreRia.Services;

public class NetworkStatsService
{
}
