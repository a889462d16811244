// Stands in for Windows Installer (msiexec.exe), a host program of Windows that is not rebuilt here.
// It handles the removal form the installer helper uses, "/X {code} /qn NAME=value...", against the
// Uninstall key of the machine's registry.
using System;
using Microsoft.Win32;

namespace MsiExec
{
    static class Program
    {
        const string UninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        const int ErrorInvalidCommandLine = 1639;
        const int ErrorUnknownProduct = 1605;

        static int Main(string[] args)
        {
            var index = Array.FindIndex(args, a => string.Equals(a, "/X", StringComparison.OrdinalIgnoreCase));
            if (index < 0 || index + 1 >= args.Length)
            {
                Console.WriteLine("msiexec: only /X {product code} is handled.");
                return ErrorInvalidCommandLine;
            }

            var productCode = args[index + 1];
            using (var uninstall = Registry.LocalMachine.OpenSubKey(UninstallRegKey, true))
            {
                using (var product = uninstall?.OpenSubKey(productCode))
                {
                    // Only entries written by Windows Installer carry WindowsInstaller = 1.
                    if (product == null || !Equals(product.GetValue("WindowsInstaller"), 1))
                    {
                        Console.WriteLine($"msiexec: {productCode} is not an installed product.");
                        return ErrorUnknownProduct;
                    }
                }
                uninstall.DeleteSubKeyTree(productCode);
            }

            Console.WriteLine($"msiexec: removed {productCode} ({string.Join(" ", args, index + 2, args.Length - index - 2)}).");
            return 0;
        }
    }
}
