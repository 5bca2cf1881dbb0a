// Stand-in for CoMLProxyClass of the MediaLooks MLProxy COM library (MLPROXYLib), the SDK's licence
// proxy. It keeps the licence text it is given and grants no licence: it validates nothing and
// makes no key.
namespace MLPROXYLib;

public class CoMLProxyClass
{
    /// <summary>
    /// The licence text last handed over, kept as it was given.
    /// </summary>
    public string LicenseInfo { get; private set; }

    public void SetLicenseInfo(string licenseInfo)
    {
        LicenseInfo = licenseInfo;
    }
}
