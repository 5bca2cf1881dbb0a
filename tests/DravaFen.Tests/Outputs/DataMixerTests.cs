using System.Reflection;
using DravaFen.Features.DataSync;
using MPLATFORMLib;
using QRCoder;
using SoldeNia.WPF.Shared.Unsorted;
using Xunit;

namespace DravaFen.Tests.Outputs;

public class DataMixerTests
{
    [Fact]
    public async Task TheQrCodeHoldsTheDataLineCutToItsFirst300Characters()
    {
        var relay = new DataRelayService();
        var mixer = new DataMixer(relay, new MPreviewClass());
        var image = Path.Combine(Path.GetTempPath(), typeof(DataMixer).GetField("qrId", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(mixer) + ".png");
        mixer.SetFrequency(50);
        mixer.AddOverlay();
        Assert.Equal(Png("No Data"), File.ReadAllBytes(image));

        var line = string.Concat(Enumerable.Repeat("$GPGGA,1234,", 40));
        await EdgeOutputTests.Until(() =>
        {
            relay.Relay(line);
            return File.ReadAllBytes(image).SequenceEqual(Png(line[..300]));
        });
        mixer.Close();
    }

    private static byte[] Png(string text)
    {
        using var data = new QRCodeGenerator().CreateQrCode(text, QRCodeGenerator.ECCLevel.M);
        return new PngByteQRCode(data).GetGraphic(480 / data.ModuleMatrix.Count);
    }
}
