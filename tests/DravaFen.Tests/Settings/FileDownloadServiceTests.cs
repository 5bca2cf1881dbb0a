using System.Net;
using DravaFen.Services;
using Xunit;

namespace DravaFen.Tests.Settings;

public class FileDownloadServiceTests
{
    [Fact]
    public async Task TheFileIsWritten_WithItsProgress_AndAMissingOneFails()
    {
        using var server = Stubs.Http.HttpStandIn.Listen(out string address);
        byte[] rom = Enumerable.Range(0, 200_000).Select(i => (byte)i).ToArray();
        _ = Task.Run(async () =>
        {
            for (int i = 0; i < 2; i++)
            {
                HttpListenerContext context = await server.GetContextAsync();
                byte[] body = context.Request.Url.AbsolutePath == "/rom.bin" ? rom : [];
                context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                context.Response.ContentLength64 = body.Length;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        var service = new FileDownloadService();
        var progress = new List<int>();
        string completed = null, failed = null;
        service.ProgressChanged += (s, percent) => progress.Add(percent);
        service.DownloadCompleted += (s, file) => completed = file;
        service.DownloadFailed += (s, reason) => failed = reason;

        await service.DownloadAsync(new Uri(address + "rom.bin"), path);
        Assert.Equal(path, completed);
        Assert.Equal(rom, File.ReadAllBytes(path));
        Assert.Equal(100, progress.Last());
        File.Delete(path);

        completed = null;
        await service.DownloadAsync(new Uri(address + "missing.bin"), path);
        Assert.Contains("404", failed);
        Assert.Null(completed);
    }
}
