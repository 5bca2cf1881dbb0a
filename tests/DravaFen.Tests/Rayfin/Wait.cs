using Xunit;

namespace DravaFen.Tests.Rayfin;

internal static class Wait
{
    /// <summary>Waits until the condition holds, ten seconds at most.</summary>
    public static async Task Until(Func<bool> condition)
    {
        for (var waited = 0; !condition(); waited += 50)
        {
            Assert.True(waited < 10000, "timed out");
            await Task.Delay(50);
        }
    }
}
