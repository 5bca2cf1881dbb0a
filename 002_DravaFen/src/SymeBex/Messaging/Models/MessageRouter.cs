/*
 * Implements the memberless IMessageRouter and exposes one shared instance through Instance.
 */
using SymeBex.Messaging.Interfaces;

namespace SymeBex.Messaging.Models;

public class MessageRouter : IMessageRouter
{
    public static MessageRouter Instance { get; } = new MessageRouter();
}
