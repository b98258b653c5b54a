using System;
using System.ComponentModel;
using System.DirectoryServices.AccountManagement;
using System.Management;
using Microsoft.Win32;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.ServiceProcess;

namespace EvtaTro.Common
{
    /// <summary>
    /// Static helpers over the Service Control Manager, WMI and the registry; each call builds its
    /// own controller, so status is read fresh every time.
    /// </summary>
    public static class ServiceManagement
    {
        #region Enumerations

        /// <summary>
        /// Values mirror ServiceControllerStatus so a plain cast maps between them; zero is free
        /// there and marks a missing service.
        /// </summary>
        public enum WindowsServiceStatus
        {
            // Generic Status
            ContinuePending = (int)ServiceControllerStatus.ContinuePending,
            Paused = (int)ServiceControllerStatus.Paused,
            PausePending = (int)ServiceControllerStatus.PausePending,
            Running = (int)ServiceControllerStatus.Running,
            StartPending = (int)ServiceControllerStatus.StartPending,
            Stopped = (int)ServiceControllerStatus.Stopped,
            StopPending = (int)ServiceControllerStatus.StopPending,

            // Missing Service Status
            DoesNotExist = 0
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fetches the current status of the indicated service.
        /// </summary>
        public static WindowsServiceStatus GetServiceStatus(string serviceName)
        {
            try
            {
                // The constructor does not check the name; the Status read below is what throws
                // for an unknown service.
                ServiceController svcCon = new ServiceController(serviceName);
                return (WindowsServiceStatus)svcCon.Status;
            }
            catch (Exception ex)
            {
                // If the service does not exist, return most indicative status
                // Win32 error 1060 is ERROR_SERVICE_DOES_NOT_EXIST.
                if (ex is InvalidOperationException && ex.InnerException is Win32Exception win32Ex && win32Ex.NativeErrorCode == 1060)
                    return WindowsServiceStatus.DoesNotExist;

                // Rethrowing this way resets the stack trace to this line.
                throw ex;
            }
        }

        /// <summary>
        /// Attempts to start the indicated service.
        /// Throws an exception if the Start operation fails.
        /// </summary>
        public static void StartService(string serviceName)
        {
            ServiceController svcCon = new ServiceController(serviceName);

            // Only attempt an operation when not already running
            if (!svcCon.Status.Equals(ServiceControllerStatus.Running))
            {
                svcCon.Start();
                // A service that fails while starting goes back to Stopped and never reaches
                // Running, so the wait ends with a TimeoutException after the service manager's
                // own 30-second start limit.
                svcCon.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
            }
        }

        /// <summary>
        /// Attempts to stop the indicated service.
        /// Throws an exception if the Stop operation fails.
        /// </summary>
        public static void StopService(string serviceName)
        {
            ServiceController svcCon = new ServiceController(serviceName);

            // Only attempt an operation when not already stopped
            if (!svcCon.Status.Equals(ServiceControllerStatus.Stopped))
            {
                svcCon.Stop();
                // Blocks with no timeout until the service reports Stopped.
                svcCon.WaitForStatus(ServiceControllerStatus.Stopped);
            }
        }

        /// <summary>
        /// Helper function to stop and then start a service
        /// </summary>
        public static void RestartService(string serviceName)
        {
            // Stop must finish first; StartService skips the start if the service still reads as
            // Running.
            StopService(serviceName);
            StartService(serviceName);
        }

        /// <summary>
        /// Updates the service's Logon credentials to the given username and password,
        /// then restarts the service to refresh those credentials.
        /// </summary>
        public static bool UpdateServiceCredentials(string serviceName, string username, string password, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Checked before validating the password so an unknown account gets its own message
            // instead of a logon failure.
            if (!AccountExists(username))
            {
                errorMessage = string.Format(QUATAVIOCommonLocalization.GetString("AccountDoesNotExistForUser"), username);
                return false;
            }

            string machineName = string.Empty;
            string usernameOnly = username;

            int idx = username.IndexOf(@"\");
            if (idx > 0)
            {
                machineName = username.Substring(0, idx);
                usernameOnly = username.Substring(idx + 1);
            }

            bool success = false;
            // A Domain context is used even when the prefix names a machine.
            using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain, machineName))
            {
                success = ctx.ValidateCredentials(usernameOnly, password);
            }

            if (!success)
            {
                errorMessage = QUATAVIOCommonLocalization.GetString("ServiceLogonFailure");
                return false;
            }

            /* Logon credentials are valid, now time to help the service out */
            ServiceController svcCon = new ServiceController(serviceName);

            // A running service cannot get updated, so stop it first
            if (!svcCon.Status.Equals(ServiceControllerStatus.Stopped))
            {
                // The stop waits without a timeout, as in StopService.
                svcCon.Stop();
                svcCon.WaitForStatus(ServiceControllerStatus.Stopped);
            }

            // Change Logon credentials using WMI (Windows Management Instrumentation)
            using (ManagementObject svc = new ManagementObject(new ManagementPath("Win32_Service.Name='" + serviceName + "'")))
            {
                // Change takes ten positional arguments; slots seven and eight are StartName and
                // StartPassword, and nulls leave the other settings as they are.
                object[] param = new object[] { null, null, null, null, null, null, username, password, null, null };
                // A nonzero WMI return code means the change was rejected; the stopped service is
                // started again with its old logon.
                if (Convert.ToUInt32(svc.InvokeMethod("Change", param)) != 0)
                {
                    errorMessage = QUATAVIOCommonLocalization.GetString("ServiceLogonFailure");
                    StartService(serviceName);
                    return false;
                }
            }

            // Start the service again to refresh these credentials
            StartService(serviceName);

            return true;
        }

        /// <summary>
        /// Fetches the username for the user configured to log in to the service
        /// </summary>
        public static string GetLogonUsername(string serviceName)
        {
            // The name is put into the WMI path as is, so a name containing a quote changes the
            // path.
            using (ManagementObject svc = new ManagementObject(new ManagementPath("Win32_Service.Name='" + serviceName + "'")))
            {
                return svc["startname"].ToString();
            }
        }

        public static string GetServiceExecutableLocation(string serviceName)
        {
            string exePath = null;

            string keyPath = @"SYSTEM\CurrentControlSet\Services\" + serviceName;
            // The 64-bit view is forced so a 32-bit process still reads the real Services key and
            // not a redirected one.
            RegistryKey RK = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                        .OpenSubKey(keyPath);

            if (RK != null )
            {
                /* Value of actual ImagePath (executable file and arguments, if any) */
                string ImagePath = RK.GetValue("ImagePath").ToString();
                RK.Close();

                /* When the executable path is enclosed in quotes, take only the quoted part */
                if (ImagePath.StartsWith(@""""))
                    ImagePath = Regex.Match(ImagePath, @"""([^""]+)""").Groups[1].Value;

                // ImagePath is often REG_EXPAND_SZ, for example "%SystemRoot%\...", so variables
                // are expanded.
                exePath = System.Environment.ExpandEnvironmentVariables(ImagePath);
            }

            return exePath;
        }

        public static string HandleInvalidOperationException(InvalidOperationException invalidOpEx)
        {
            string s = invalidOpEx.Message ?? string.Empty;

            Win32Exception win32Ex;
            // Only ServiceController errors wrapping a Win32Exception get mapped; otherwise the
            // outer message is returned.
            if (null != (win32Ex = invalidOpEx.InnerException as Win32Exception))
            {
                // Win32 error 5 is access denied.
                if (win32Ex.NativeErrorCode == 5)
                {
                    s = QUATAVIOCommonLocalization.GetString("AdminPrivilegesRequired");
                }
                else if (win32Ex.NativeErrorCode == 1069)
                {
                    s = QUATAVIOCommonLocalization.GetString("ServiceLogonFailure");
                }
                else
                {
                    s = win32Ex.Message;
                }
            }

            return s;
        }
        #endregion

        #region Private Methods

        private static bool AccountExists(string username)
        {
            bool exists = false;

            try
            {
                // Translate throws IdentityNotMappedException for unknown names, caught below; a
                // group or well-known SID returns false.
                exists = ((SecurityIdentifier)new NTAccount(username).Translate(typeof(SecurityIdentifier))).IsAccountSid();
            }
            catch (IdentityNotMappedException) { }

            return exists;
        }
        #endregion

    }
}
