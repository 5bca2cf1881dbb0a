namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// The port of the program's UDP data input, kept between runs.
/// </summary>
public class UDPDataFile
{
    public int UDPInputPort { get; set; }
}
