/*
 * One row of the access-code dialog. The presentation and its server are fixed at creation through
 * init. AccessCode holds the code the user types and raises change notification through Set.
 */
using SoldeNia.Standard.Models;

namespace DravaFen.Models
{
    public class PresentationAccessCodeEntry : GalaSoft.MvvmLight.ObservableObject
    {
        private string accessCode = null;
        public string AccessCode { get => accessCode; set => Set(ref accessCode, value); }
        public Presentation Presentation { get; init; }
        /// <summary>
        /// The server that offers the presentation.
        /// </summary>
        public SoldeNia.Core.Models.ServerId Server { get; init; }
    }
}
