/*
 * An Edge server source: its identity and, once fetched, its channels, which JSON leaves out.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Edge;

public class EdgeSource
{
    public EdgeIdentity Identity { get; set; }

    public EdgeSource()
    {
    }

    [JsonIgnore]
    public IEnumerable<EdgeChannel> Channels { get; set; }
}
