/*
 * Settings for a stream: computer, server, encoder, presentation, bit rate, frame rate, resolution
 * and the output that carries it.
 */
using System.Drawing;
using System.Reflection.Emit;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Models;
using SoldeNia.Standard.Enum;

namespace DravaFen.Features.Output
{
    public interface IStreamControl
    {
        string ComputerName { get; set; }
        int BitRate { get; set; }
        ServerId SelectedServer { get; set; }
        string Encoder { get; set; }
        Presentation Presentation { get; set; }
        double FrameRate { get; set; }
        /// <summary>
        /// The transmission type can only be set through this method; the interface gives no way to
        /// read it back.
        /// </summary>
        void SetTransmissionType(TransmissionTypes transmissionType);
        Size Resolution { get; set; }
        IStreamOutput SelectedStreamer { get; set; }
    }
}
