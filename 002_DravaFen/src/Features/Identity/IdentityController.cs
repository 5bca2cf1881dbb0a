/*
 * Answers GET /identity with the start time given at construction. The value stays fixed for the
 * controller's lifetime, so a changed answer comes from a different instance.
 */
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;
using GalaSoft.MvvmLight.Command;
using DravaFen.API;
using DravaFen.Features.Recording;
using DravaFen.Services;
using SymeBex.FenreRia.ViewModels;
using System;

namespace DravaFen.Features.Identity
{
    public class IdentityController : WebApiController
    {
        private readonly DateTime startTime;

        public IdentityController(DateTime startTime)
        {
            this.startTime = startTime;
        }

        [Route(HttpVerbs.Get, "/identity")]
        public DateTime GetStartTime() => startTime;
    }
}
