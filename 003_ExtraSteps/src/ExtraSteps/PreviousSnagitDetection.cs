/*
 * Removes earlier installations identified by product code. For each code, it looks for an
 * UninstallString value under the machine's Uninstall registry key. Only where that value exists
 * does it run msiexec silently to remove the product. DetectAndUninstallPreviousVersions walks the
 * list, RunMsiExecUninstall handles one code, and the two CheckForUninstallString overloads pick
 * which registry views to search. Any thrown exception or nonzero msiexec exit code becomes a
 * single false result.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;

namespace ExtraSteps
{
    static class PreviousSnagitDetection
    {
        const string HklmUninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        /// <summary>
        /// Codes are tried in array order. A code absent from this array is never checked or
        /// removed, so a new release needs both a constant in Constants and an entry here.
        /// </summary>
        static readonly string[] PreviousSnagitVersions =
        {
            SnagitBA.Constants.ProductCode25_4_4,
            SnagitBA.Constants.ProductCode25_4_3,
            SnagitBA.Constants.ProductCode25_4_2,
            SnagitBA.Constants.ProductCode25_4_1,
            SnagitBA.Constants.ProductCode25_4_0,
            SnagitBA.Constants.ProductCode25_3_2,
            SnagitBA.Constants.ProductCode25_3_1,
            SnagitBA.Constants.ProductCode25_3_0,
            SnagitBA.Constants.ProductCode25_2_2,
            SnagitBA.Constants.ProductCode25_2_1,
            SnagitBA.Constants.ProductCode25_2_0,
            SnagitBA.Constants.ProductCode25_1_1,
            SnagitBA.Constants.ProductCode25_1_0,
            SnagitBA.Constants.ProductCode25_0_1,
            SnagitBA.Constants.ProductCode25_0_0
        };

        // Returns true on success
        public static bool DetectAndUninstallPreviousVersions()
        {
            var result = true;
            foreach (var productCode in PreviousSnagitVersions)
            {
                // RunMsiExecUninstall is called before the && so that short-circuiting never skips
                // later codes once one fails; result stays false after any failure. For example,
                // outcomes true, false, true give false, and all three removals are still
                // attempted.
                result = RunMsiExecUninstall(productCode) && result;
            }
            return result;
        }

        static bool CheckForUninstallString(string productCode)
        {
            // A 32-bit OS has only the 32-bit view. On a 64-bit OS the native view is checked
            // first, and the 32-bit (WOW6432Node) view only when the first misses.
            if (!Environment.Is64BitOperatingSystem)
            {
                return CheckForUninstallString(productCode, RegistryView.Registry32);
            }

            return CheckForUninstallString(productCode, RegistryView.Registry64) ||
                CheckForUninstallString(productCode, RegistryView.Registry32);
        }

        static bool CheckForUninstallString(string productCode, RegistryView view)
        {
            using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            {
                // The product code, braces included, is the subkey name. OpenSubKey returns null
                // when the subkey is absent, which is treated as not installed.
                using (var key = localMachine.OpenSubKey(HklmUninstallRegKey + productCode))
                {
                    // Only the presence of the value is tested; its content is never read or run.
                    if (key != null && key.GetValueNames().Contains("UninstallString"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static bool RunMsiExecUninstall(string productCode)
        {
            try
            {
                if (CheckForUninstallString(productCode))
                {
                    // /X removes the product, /qn suppresses all UI, and UPGRADINGPRODUCTCODE
                    // passes the new product's own code as a property.
                    using (var process = new Process()
                    {
                        StartInfo =
                        {
                            FileName = "msiexec.exe",
                            Arguments = $"/X {productCode} /qn UPGRADINGPRODUCTCODE={SnagitBA.Constants.ProductCode}",
                            UseShellExecute = false,
                            Verb = "runas"
                        }
                    })
                    {
                        process.Start();
                        // Blocking here makes removals run one at a time and makes ExitCode
                        // readable on the next line.
                        process.WaitForExit();
                        // Any nonzero code counts as failure, including codes msiexec uses for a
                        // success that needs a reboot.
                        if (process.ExitCode != 0)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Registry errors and a failed process start end up here and are reported as false
                // rather than thrown to the caller.
                return false;
            }

            // Also reached when no UninstallString was found, so a product that is not installed
            // counts as success.
            return true;
        }
    }
}
