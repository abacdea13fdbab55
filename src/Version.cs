/*
 * Static build identifiers; the short and full bundle versions both return the Android string.
 */
using System;

public static class Version
{
    static readonly string bundleVersionAndroid = "1.0.4";
    static readonly string bundleVersionIos = "1.0.3";

    public static readonly string ShortBundleVersion = bundleVersionAndroid;
    public static readonly string PlatformVersion = "4.6";

    public static int BuildNumber
    {
        get
        {
            int buildNumber;
            // The literal parses, so the Int32.MaxValue fallback is reached only if the text is
            // not a valid int.
            bool succeeded = Int32.TryParse("2671", out buildNumber);
            if (!succeeded)
            {
                buildNumber = Int32.MaxValue;
            }
            return buildNumber;
        }
    }

    public static string BundleVersion
    {
		get
        {
		    return bundleVersionAndroid;
		}
    }
}
