using System;
using Microsoft.Win32;

namespace launcher
{
    // The 64-bit Steam ID of the user logged in to the running Steam client, 0 when none is.
    public sealed class SteamBridge : IDisposable
    {
        private readonly RegistryKey activeProcess = Registry.CurrentUser.OpenSubKey(@"Software\Valve\Steam\ActiveProcess");

        public ulong GetSteamId()
        {
            uint accountId = Convert.ToUInt32(activeProcess?.GetValue("ActiveUser") ?? 0);
            return accountId == 0 ? 0 : 76561197960265728UL + accountId;
        }

        public void Dispose()
        {
            activeProcess?.Dispose();
        }
    }
}
