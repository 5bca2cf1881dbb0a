/*
 * Checks, for each licence class, that calling its static ApplyLicense hands its private licence
 * text unchanged to the proxy held in its private static field.
 */
using System.Reflection;
using MLPROXYLib;
using Xunit;

namespace DravaFen.Tests.Start;

public class LicenseTests
{
    [Theory]
    [InlineData(typeof(MPlatformSDKLic))]
    [InlineData(typeof(DecoderlibLic))]
    [InlineData(typeof(EncoderlibLic))]
    [InlineData(typeof(StreamingPackLic))]
    public void LicenceTextIsHandedToTheProxyAsItIs(Type licence)
    {
        // ApplyLicense is static and takes no parameters, hence the null target and arguments.
        licence.GetMethod("ApplyLicense").Invoke(null, null);

        var flags = BindingFlags.NonPublic | BindingFlags.Static;
        var proxy = (CoMLProxyClass)licence.GetField("m_objMLProxy", flags).GetValue(null);
        Assert.Equal(licence.GetField("strLicInfo", flags).GetValue(null), proxy.LicenseInfo);
    }
}
