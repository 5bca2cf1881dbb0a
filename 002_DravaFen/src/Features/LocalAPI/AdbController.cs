/*
 * An EmbedIO Web API controller that declares no routes or other members.
 */
using EmbedIO;
using EmbedIO.WebApi;
using DravaFen.Features.Recording;

namespace DravaFen.Features.LocalAPI
{
    internal class AdbController : EmbedIO.WebApi.WebApiController
    {
        public AdbController()
        {
        }
    }
}
