// Stand-in for RENROTOR.DeviceID, which reads the handheld's hardware id (a device that this
// machine does not have): it answers this machine's name, the same on every call.
using System;

namespace RENROTOR.DeviceID
{
    public static class DeviceID
    {
        public static string GetDeviceID()
        {
            return Environment.MachineName;
        }
    }
}
