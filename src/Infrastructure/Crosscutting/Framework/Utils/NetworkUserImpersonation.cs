using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// While it lives, the thread reaches network resources as the given account (a Windows logon with new
    /// network credentials); Dispose reverts to the process identity.
    /// </summary>
    public sealed class NetworkUserImpersonation : IDisposable
    {
        private const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        private const int LOGON32_PROVIDER_WINNT50 = 3;

        private readonly IntPtr _token;
        private readonly WindowsImpersonationContext _context;

        public NetworkUserImpersonation(string domain, string username, string password)
        {
            if (!LogonUser(username, domain, password, LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_WINNT50, out _token))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            _context = WindowsIdentity.Impersonate(_token);
        }

        public void Dispose()
        {
            _context.Undo();
            CloseHandle(_token);
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string username, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
