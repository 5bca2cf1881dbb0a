/*
 * Passes a fixed set of licence entries for the encoder-side modules to the SDK's licence proxy
 * through the static ApplyLicense. The text and the proxy are static and shared by every caller in
 * the process.
 */
using System.Text;
using MLPROXYLib;

public class EncoderlibLic
{
    static CoMLProxyClass m_objMLProxy;

	/// <summary>
	/// Three sections of the same layout, each a [MediaLooks] header, then key=value lines, then a
	/// blank line. The third section carries a different Edition value from the first two.
	/// </summary>
	static string strLicInfo = 
		"[MediaLooks]\n" +
		"License.ProductName=Encoder lib\n" +
		"License.IssuedTo=Example Marine Co.\n" +
		"License.CompanyID=<company-id>\n" +
		"License.UUID={62FA677E-7FC9-4CFA-9717-2E596D8DE159}\n" +
		"License.Key=<license-key>\n" +
		"License.Name=MRenderer Module\n" +
		"License.UpdateExpirationDate=June 16, 2026\n" +
		"License.Edition=MWriter\n" +
		"License.AllowedModule=*.*\n" +
		"License.Signature=<license-signature>\n" +
		"\n" +
		"[MediaLooks]\n" +
		"License.ProductName=Encoder lib\n" +
		"License.IssuedTo=Example Marine Co.\n" +
		"License.CompanyID=<company-id>\n" +
		"License.UUID={EC15BFC4-618E-4644-9E34-951001C3F549}\n" +
		"License.Key=<license-key>\n" +
		"License.Name=MWriter Module\n" +
		"License.UpdateExpirationDate=June 16, 2026\n" +
		"License.Edition=MWriter\n" +
		"License.AllowedModule=*.*\n" +
		"License.Signature=<license-signature>\n" +
		"\n" +
		"[MediaLooks]\n" +
		"License.ProductName=Encoder lib\n" +
		"License.IssuedTo=Example Marine Co.\n" +
		"License.CompanyID=<company-id>\n" +
		"License.UUID={4AC82705-6D80-4815-80AA-765054B2E949}\n" +
		"License.Key=<license-key>\n" +
		"License.Name=MWebRTC module\n" +
		"License.UpdateExpirationDate=June 16, 2026\n" +
		"License.Edition=Standard gpu_h264\n" +
		"License.AllowedModule=*.*\n" +
		"License.Signature=<license-signature>\n" +
		"\n" +
		"";

    /// <summary>
    /// Empty: all state is static, so ApplyLicense can be called without creating an instance.
    /// </summary>
    public EncoderlibLic()
    {
    }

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
