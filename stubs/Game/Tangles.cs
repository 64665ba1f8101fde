// Stand-in for the obfuscated store keys that Unity IAP generates (GooglePlayTangle, AppleTangle):
// there is no key here, Data() returns an empty array.
public class GooglePlayTangle
{
    public static byte[] Data() { return new byte[0]; }
}

public class AppleTangle
{
    public static byte[] Data() { return new byte[0]; }
}
