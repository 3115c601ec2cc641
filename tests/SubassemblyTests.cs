namespace Subassembly.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Xunit;


    /// <summary>
    /// Runs the subassembly in the Civil 3D stand-in, each time as its own process in a new folder.
    /// </summary>
    public class SubassemblyTests : IDisposable
    {
        /// <summary>
        /// Name of the proxy DLL that the runs leave in the working folder; tests check that it
        /// exists and compare its write time.
        /// </summary>
        private const string Proxy = "106a79e1fecb4c97af3d867770bbf6f6_Proxy.dll";

        private const string Template = "ProxyDllTemplate.tpl";

        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so every instance gets its own
        /// folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public SubassemblyTests()
        {
            Directory.CreateDirectory(_folder);
            // All three files must sit side by side, because Run starts the host in this folder
            // and passes it relative file names.
            foreach (string file in new[] { "Civil3D.exe", Template, "RStO12_Tafel_1_Zeile_5_V2020_1.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(_folder, file));
            }
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void EachCallPrintsItsLineFromTheCompiledProxy()
        {
            string[] methods = { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" };
            Process host = Run(methods);

            Assert.Equal(0, host.ExitCode);
            // Splitting on '\n' with RemoveEmptyEntries drops the empty piece after the last
            // newline, so each method must print exactly one line, in call order.
            Assert.Equal(
                Array.ConvertAll(methods, m => "RStO12_Tafel_1_Zeile_5_V2020_1 13.0.1361.0 106a79e1fecb4c97af3d867770bbf6f6.xaml " + m),
                host.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.True(File.Exists(Path.Combine(_folder, Proxy)));
        }

        [Fact]
        public void ProxyIsCompiledAgainOnlyWhenOlderThanTheTemplate()
        {
            string proxy = Path.Combine(_folder, Proxy);
            Assert.Equal(0, Run("Draw").ExitCode);
            DateTime compiled = File.GetLastWriteTime(proxy);
            Assert.Equal(0, Run("Draw").ExitCode);
            Assert.Equal(compiled, File.GetLastWriteTime(proxy));

            DateTime template = File.GetLastWriteTime(Path.Combine(_folder, Template));
            // Backdating the proxy to a day before the template makes it older, so the next run
            // must compile it again and give it a later write time.
            File.SetLastWriteTime(proxy, template.AddDays(-1));
            Assert.Equal(0, Run("Draw").ExitCode);
            Assert.True(File.GetLastWriteTime(proxy) > template);
        }

        [Fact]
        public void TemplateThatFailsIsReported()
        {
            // Source that cannot compile should make the host exit with 1; source that compiles
            // but has only the wrong class should fail when the type is loaded.
            File.WriteAllText(Path.Combine(_folder, Template), "not C#");
            Process host = Run("Draw");

            Assert.Equal(1, host.ExitCode);
            Assert.Contains("Failed to compile assembly from source!", host.StandardError.ReadToEnd());

            File.WriteAllText(Path.Combine(_folder, Template), "namespace Autodesk.SubassemblyComposer.CivilRuntime { public class Other { } }");
            host = Run("Draw");

            Assert.Equal(1, host.ExitCode);
            Assert.Contains("Could not load type", host.StandardError.ReadToEnd());
        }

        [Fact]
        public void ProxyWithoutTemplateLeavesTheMethodsUnbound()
        {
            // The first run leaves a proxy behind, yet once the template is gone, a method that
            // uses it fails.
            Assert.Equal(0, Run("Draw").ExitCode);
            File.Delete(Path.Combine(_folder, Template));

            Assert.Equal(1, Run("GetLogicalNames").ExitCode);
        }

        private Process Run(params string[] methods)
        {
            var info = new ProcessStartInfo("mono", "Civil3D.exe RStO12_Tafel_1_Zeile_5_V2020_1.dll Subassembly.RStO12_Tafel_1_Zeile_5_V2020_1 " + string.Join(" ", methods))
            {
                WorkingDirectory = _folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            Process host = Process.Start(info);
            // The exit code is only valid once the process has ended.
            host.WaitForExit();
            return host;
        }
    }
}
