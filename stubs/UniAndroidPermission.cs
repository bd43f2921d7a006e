// Stand-in for the Android permission plug-in and the device behind it. The device keeps granted
// permissions in a file under <working folder>/storage, so a grant holds at the next start; a
// request is answered as the host set (allow unless told to deny).
using System;
using System.IO;
using System.Linq;

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission
{
    /// <summary>Host: the device's answer to the next request.</summary>
    public static bool DenyNextRequest;

    static string Granted { get { return Path.Combine(Directory.CreateDirectory("storage").FullName, "permissions.txt"); } }

    public static bool IsPermitted(AndroidPermission permission)
    {
        return File.Exists(Granted) && File.ReadAllLines(Granted).Contains(permission.ToString());
    }

    public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
    {
        UnityEngine.Debug.Log("Android: asks for " + permission);
        bool deny = DenyNextRequest;
        DenyNextRequest = false;
        if (deny) { onDeny?.Invoke(); return; }
        File.AppendAllLines(Granted, new[] { permission.ToString() });
        onAllow?.Invoke();
    }
}
