/*
 * Identifies an Edge source by its hub connection and computer name.
 */
namespace DravaFen.Features.Edge;

public record EdgeIdentity
{
    public string ConnectionId { get; init; }

    public string ComputerName { get; init; }
}
