/*
 * An init-only record describing one published Edge channel: where its stream is reached, its key
 * and room, the sender's IP and port, and its frame rate, input size and streamer type.
 */
using System;
using System.Drawing;
using SymeBex.FenreRia.Interfaces;

namespace DravaFen.Features.Edge;

public record EdgeChannel
{
    public string Address { get; init; }

    public bool IsStreaming { get; init; }

    public Size InputReslution { get; init; }

    public string Key { get; init; }

    public string Name { get; init; }

    public int Index { get; init; }

    public double FPS { get; init; }

    public int Port { get; init; }

    public string IP { get; init; }

    public string Room { get; init; }

    public string Type { get; init; }
}
