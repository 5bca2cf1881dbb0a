namespace SoldeNia.Standard.Enum
{
    /// <summary>
    /// How a stream is carried over the network.
    /// </summary>
    public enum TransmissionTypes
    {
        SRT
    }
}
