/*
 * Passes the licence entries of the platform SDK modules to the SDK's licence proxy through the
 * static ApplyLicense. The licence text is one constant string holding a section per module, and
 * the proxy is kept in a static field, so the class needs no instance and every caller shares one
 * proxy. Several module identifiers here also appear in the decoder and encoder licence classes
 * under another product name and edition. Each class holds its own proxy and hands over only its
 * own text.
 */
using System.ComponentModel;
using MLPROXYLib;

public class MPlatformSDKLic
{
    /// <summary>
    /// Null until ApplyLicense first runs. After that it holds the same proxy for the rest of the
    /// process, since nothing resets it.
    /// </summary>
    static CoMLProxyClass m_objMLProxy;

    /// <summary>
    /// Eleven sections, one per module, each opened by a [MediaLooks] header, followed by key=value
    /// lines and closed by a blank line. Every section repeats the product, holder, company, key
    /// and signature lines, so a module is added or removed as a whole section. The trailing empty
    /// string lets every section end with the same + pattern. Most sections name the Standard
    /// edition; the character generator section names Professional.
    /// </summary>
    static string strLicInfo = 
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={70AD058E-0642-430A-B58C-C803164B5D19}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MPlaylist Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={A1017237-37C9-43A4-AD4A-8F4B0FD395F4}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MFile Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={EB01017B-C25A-4357-88CA-ED8F440A421B}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MLive Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={62FA677E-7FC9-4CFA-9717-2E596D8DE159}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MRenderer Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={12AD2836-9E45-4AC5-BC76-7010A12DE37D}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MTransportDS Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={1A09CF51-E3F7-48F6-AEAC-9BD867BF8E1B}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MMixer Module (BETA)\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={F29B50C7-7875-41AC-B202-C9332A1AA4AD}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MediaLooks Character Generator\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Professional\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={123E8780-B26D-49FA-8FC9-6ED1ED24D800}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MPlatform Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={BB3F9A76-B11A-430E-91DE-EE369AD2634F}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=Medialooks DXGI Screen Capture\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={4AC82705-6D80-4815-80AA-765054B2E949}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MWebRTC module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=MPlatform SDK\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={53C0F3D9-9DA2-4A73-AB57-7EB45F678523}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=Delay internal module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=Standard\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "";

    /// <summary>
    /// Empty and not needed by ApplyLicense: all state is static, so the licence can be applied
    /// without creating an instance.
    /// </summary>
    public MPlatformSDKLic()
    {
    }

    /// <summary>
    /// Hands the licence text to the SDK's licence proxy. The proxy is created on the first call
    /// and kept, so later calls reuse it.
    /// </summary>
    public static void ApplyLicense()
    {
        // The field is private and static, and this is the only place in the class that assigns
        // it.
        m_objMLProxy ??= new CoMLProxyClass();
        // Runs on every call, so calling ApplyLicense again hands the same full text over again,
        // not just changes.
        m_objMLProxy.SetLicenseInfo(strLicInfo);
    }
}
