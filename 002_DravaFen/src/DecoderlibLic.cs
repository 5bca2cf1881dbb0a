/*
 * Passes a fixed set of licence entries for the decoder modules to the SDK's licence proxy through
 * the static ApplyLicense, which needs no instance. The text and the proxy are both static, so
 * every caller in the process shares one of each.
 */
using System.Text;
using MLPROXYLib;

public class DecoderlibLic
{
    /// <summary>
    /// Null until the first ApplyLicense call, and shared by every instance because it is static.
    /// </summary>
    static CoMLProxyClass m_objMLProxy;

    public DecoderlibLic()
    {
    }

    /// <summary>
    /// Three sections, one per module, each opened by a [MediaLooks] header and closed by a blank
    /// line. Each section carries its own key and signature lines, so a module is added as a whole
    /// section before the closing empty string.
    /// </summary>
    static string strLicInfo =
        "[MediaLooks]\n" +
        "License.ProductName=Decoder lib\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={70AD058E-0642-430A-B58C-C803164B5D19}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MPlaylist Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=MDecoders\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=Decoder lib\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={A1017237-37C9-43A4-AD4A-8F4B0FD395F4}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MFile Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=MDecoders\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=Decoder lib\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={1A09CF51-E3F7-48F6-AEAC-9BD867BF8E1B}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MMixer Module (BETA)\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=MDecoders\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "";

    /// <summary>
    /// Hands the licence text to the SDK's licence proxy. The proxy is created on the first call
    /// and kept, so later calls reuse it.
    /// </summary>
    public static void ApplyLicense()
    {
        m_objMLProxy ??= new CoMLProxyClass();
        m_objMLProxy.SetLicenseInfo(strLicInfo);
    }
}
