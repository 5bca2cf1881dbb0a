// Stand-in for the cloud store that camera ROMs are downloaded from, an S3 bucket that can't be had here. It
// serves the files it is given, by key, as a bucket does over HTTP: GET ?list-type=2&prefix=... lists the keys
// under the prefix (an S3 ListBucketResult), and GET <key> answers the file.
using System.Net;
using System.Security;
using Stubs.Http;

namespace Stubs.RomStore;

public sealed class RomStore : HttpStandIn
{
    private readonly Dictionary<string, byte[]> files = new();

    public void Put(string key, byte[] content)
    {
        lock (files) files[key] = content;
    }

    public void Delete(string key)
    {
        lock (files) files.Remove(key);
    }

    protected override (int Status, string Body) Answer(HttpListenerRequest request, string path, string body)
    {
        string prefix = request.QueryString["prefix"] ?? string.Empty;
        lock (files)
        {
            var keys = files.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).Order(StringComparer.Ordinal);
            return (200, "<ListBucketResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\">" +
                string.Concat(keys.Select(k => $"<Contents><Key>{SecurityElement.Escape(k)}</Key><Size>{files[k].Length}</Size></Contents>")) +
                "</ListBucketResult>");
        }
    }

    protected override (int Status, byte[] Body) AnswerBytes(HttpListenerRequest request, string path, string body)
    {
        if (path.Length == 0)
        {
            return base.AnswerBytes(request, path, body);
        }

        lock (files) return files.TryGetValue(Uri.UnescapeDataString(path), out byte[] file) ? (200, file) : (404, []);
    }
}
