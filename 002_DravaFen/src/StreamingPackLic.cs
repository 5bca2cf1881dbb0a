/*
 * Passes the licence entries of the streaming pack's writer modules to the SDK's licence proxy
 * through the static ApplyLicense. The text and the proxy are static, so no instance is needed and
 * all callers share one proxy.
 */
using System.ComponentModel;
using MLPROXYLib;

public class StreamingPackLic
{
    /// <summary>
    /// Null until the first ApplyLicense call.
    /// </summary>
    static CoMLProxyClass m_objMLProxy;

    /// <summary>
    /// Empty; nothing here is per instance.
    /// </summary>
    public StreamingPackLic()
    {
    }
    /// <summary>
    /// Two sections, each a [MediaLooks] header, key=value lines and a closing blank line; both
    /// name the dvb edition.
    /// </summary>
    static string strLicInfo = 
        "[MediaLooks]\n" +
        "License.ProductName=Streaming Pack\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={EC15BFC4-618E-4644-9E34-951001C3F549}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MWriter Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=dvb\n" +
        "License.AllowedModule=*.*\n" +
        "License.Signature=<license-signature>\n" +
        "\n" +
        "[MediaLooks]\n" +
        "License.ProductName=Streaming Pack\n" +
        "License.IssuedTo=Example Marine Co.\n" +
        "License.CompanyID=<company-id>\n" +
        "License.UUID={61988FE4-9014-4082-9DD3-F76FE274EBAD}\n" +
        "License.Key=<license-key>\n" +
        "License.Name=MFWriter Module\n" +
        "License.UpdateExpirationDate=June 16, 2026\n" +
        "License.Edition=dvb\n" +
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
