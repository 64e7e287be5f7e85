using System;

/// <summary>
/// The licence check. The key format belongs to the vendor's key generator and is not in the files,
/// so Verify refuses every key until the real verifier is supplied.
/// </summary>
public static class LicenseValidator
{
    public static string SerialNumberKey { get; set; }
    public static string HardwareID => LicenseActivation.GetHardwareId();
    public static DateTime LastTime;

    public static bool Verify(out int? days)
    {
        days = null;
        return false;
    }

    public static void UpdateTime()
    {
        LastTime = DateTime.Now;
    }
}
