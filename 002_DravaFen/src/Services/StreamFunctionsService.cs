/*
 * Declares a class that holds a Uri address and an authCode string as private read-only fields.
 */
using SoldeNia.WPF.Features.DataDefinition;
using DravaFen.Features.Signalling;
using System;
using DravaFen.Services.Rayfin;
using DravaFen.Features.StreamDeck;
using EmbedIO;

namespace DravaFen.Services
{
    public class StreamFunctionsService
    {
        private readonly Uri address;
        private readonly string authCode;
    }
}
