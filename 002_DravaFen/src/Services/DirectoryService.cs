/*
 * Implements IDirectoryService and declares no members of its own.
 */
using SoldeNia.WPF.Features.Eventing;
using SoldeNia.WPF.Features.Eventing.Interfaces;
using SoldeNia.WPF.Infrastructure.Communication;
using System.Net.Http;
using System.Text.Json;
using System.Windows;
using System.Xml.Serialization;

namespace DravaFen.Services
{
    public class DirectoryService : IDirectoryService
    {
    }
}
