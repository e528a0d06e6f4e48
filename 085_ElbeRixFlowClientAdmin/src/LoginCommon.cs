/*
 * Supplies a device identifier and a device name for login. The identifier is computed once, when
 * the class is first used. It is the processor's WMI UniqueId, or failing that its processorID. If
 * both are empty or the query throws, it is a hash of the machine name cut to 32 characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using ElbeRix.Cryptography;

namespace ElbeRix.Flow.Client.Admin
{
    public class LoginCommon
    {
        /// <summary>
        /// Static initialisation runs the WMI queries once per process, so later calls to
        /// GetDeviceId return the cached value.
        /// </summary>
        private static readonly string DeviceId = ReadCpuIdWithFallback();

        public static string GetDeviceId()
        {
            return DeviceId;
        }

        public static string GetDeviceName()
        {
            return Environment.MachineName;
        }

        private static string ReadCpuIdWithFallback()
        {
            string value = ReadCpuId();
            if (string.IsNullOrEmpty(value))
                return HashProvider.ComputeHash(Environment.MachineName, new List<byte>()).Substring(0, 32);
            return value;
        }

        private static string ReadCpuId()
        {
            try
            {
                var mos = new ManagementObjectSearcher("SELECT UniqueId FROM Win32_Processor");
                // When no processor reports a non-empty UniqueId, the processorID query below is
                // tried.
                ManagementObject res = mos.Get().Cast<ManagementObject>().FirstOrDefault(o => !string.IsNullOrEmpty(o["UniqueId"]?.ToString()));
                if (res != null)
                    return res["UniqueId"].ToString();

                mos = new ManagementObjectSearcher("SELECT processorID FROM Win32_Processor");
                res = mos.Get().Cast<ManagementObject>().FirstOrDefault(o => !string.IsNullOrEmpty(o["processorID"]?.ToString()));
                return res?["processorID"].ToString() ?? string.Empty;
            }
            catch (Exception)
            {
                // Any WMI failure yields an empty string, so the caller falls back to the
                // machine-name hash.
                return string.Empty;
            }
        }
    }
}
