using System;
using System.Diagnostics;
using System.IO;
using SnagitBA;
using Xunit;

namespace ExtraSteps.Tests
{
    public class ExtraStepsTests : IDisposable
    {
        /// <summary>
        /// This product code is in no list the tool knows, so an install run must leave it in
        /// place.
        /// </summary>
        const string Unlisted = "{11111111-2222-3333-4444-555555555555}";

        /// <summary>
        /// Each test gets a fresh folder, which serves both as Mono's registry and as the working
        /// folder.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "extrasteps-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit disposes each test's instance, so every test's registry folder is removed
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void InstallRemovesListedReleasesWithUninstallString()
        {
            Seed(Constants.ProductCode25_4_4, true, true);
            Seed(Constants.ProductCode25_0_0, true, true);
            // This release is listed but has no UninstallString, so the install run keeps it.
            Seed(Constants.ProductCode25_2_1, true, false);
            Seed(Unlisted, true, true);

            Assert.Equal(0, Run(true, "ExtraStepsState=install"));

            Assert.False(Installed(Constants.ProductCode25_4_4));
            Assert.False(Installed(Constants.ProductCode25_0_0));
            Assert.True(Installed(Constants.ProductCode25_2_1));
            Assert.True(Installed(Unlisted));
        }

        /// <summary>
        /// Only the exact lower-case argument removes anything. Every other argument still exits 0.
        /// </summary>
        [Theory]
        [InlineData("ExtraStepsState=uninstall")]
        [InlineData("ExtraStepsState=Install")]
        [InlineData("ExtraStepsState=install=1")]
        [InlineData("")]
        public void OtherStatesExitZeroAndRemoveNothing(string arg)
        {
            Seed(Constants.ProductCode25_4_4, true, true);

            Assert.Equal(0, Run(true, arg));

            Assert.True(Installed(Constants.ProductCode25_4_4));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FailedRemovalExitsOneAfterTryingTheRest(bool msiexecOnPath)
        {
            // Not a Windows Installer entry, so msiexec refuses it; it comes first in the list.
            Seed(Constants.ProductCode25_4_4, false, true);
            Seed(Constants.ProductCode25_0_0, true, true);

            // Exit code 1 reports the failed entry, yet the next entry is still tried. It is
            // removed only when msiexec can be found.
            Assert.Equal(1, Run(msiexecOnPath, "ExtraStepsState=install"));

            Assert.True(Installed(Constants.ProductCode25_4_4));
            Assert.Equal(!msiexecOnPath, Installed(Constants.ProductCode25_0_0));
        }

        // Mono keeps each key as a lower-case folder holding values.xml.
        string KeyFolder(string productCode) => Path.Combine(root, "LocalMachine", "software", "microsoft", "windows",
            "currentversion", "uninstall", productCode.ToLowerInvariant());

        /// <summary>
        /// A key counts as installed for as long as its folder exists.
        /// </summary>
        bool Installed(string productCode) => Directory.Exists(KeyFolder(productCode));

        void Seed(string productCode, bool windowsInstaller, bool uninstallString)
        {
            Directory.CreateDirectory(KeyFolder(productCode));
            // A false flag leaves that value out, which gives the entry shapes the tests need.
            File.WriteAllText(Path.Combine(KeyFolder(productCode), "values.xml"), "<values>" +
                "<value name=\"DisplayName\" type=\"string\">Earlier release</value>" +
                (windowsInstaller ? "<value name=\"WindowsInstaller\" type=\"int\">1</value>" : "") +
                (uninstallString ? $"<value name=\"UninstallString\" type=\"string\">MsiExec.exe /X{productCode}</value>" : "") +
                "</values>");
        }

        int Run(bool msiexecOnPath, string arg)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // UseShellExecute must be false for the Environment changes below to reach the child
            // process.
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(folder, "ExtraSteps.exe")}\" {arg}") { UseShellExecute = false, WorkingDirectory = root };
            start.Environment["MONO_REGISTRY_PATH"] = root;
            // The working folder is searched too, so it must not be the one holding msiexec.exe.
            if (msiexecOnPath)
            {
                // Putting the test binaries first makes the msiexec.exe there the one that is
                // found.
                start.Environment["PATH"] = folder + Path.PathSeparator + start.Environment["PATH"];
            }
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
