using UnityEngine;

public class DeviceID
{
    public static string Get()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
