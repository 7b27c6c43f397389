/*
 * Starts the report service under mono-service in a temp folder and checks it from outside. The
 * tests confirm that it listens on the configured port, answers a remoting call, and closes the
 * port once its process is killed. They also check that it stays down without its settings file,
 * and that it reads the parallel-run policy through a private method. ServiceDir, Config and
 * FreePort are shared with the sales report tests. WaitFor polls Listening or ProcessAlive for
 * about twenty seconds, and the process id used to stop the service is read from the lock file
 * named by -l.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UFIDA.U8.UAP.Services.ReportElements;
using Xunit;

namespace Tests.ReportService
{
    // The report service (021) started as the README starts it: mono-service in a folder of its own.
    [Collection("ReportService")]
    public class ReportServiceTests
    {
        /// <summary>
        /// Each call makes a new folder named by a GUID, so repeated runs do not share files. Only
        /// the service executable and the elements assembly are copied from the test output. The
        /// settings file is written only when config is non-null, which lets a test start the
        /// service without it.
        /// </summary>
        internal static string ServiceDir(string config)
        {
            string from = AppDomain.CurrentDomain.BaseDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "ufrs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "UFReportService.exe", "UFIDA.U8.UAP.Services.ReportElements.dll" })
                File.Copy(Path.Combine(from, name), Path.Combine(dir, name));
            if (config != null)
                File.WriteAllText(Path.Combine(dir, "SelsaRo.U8.Framework.Login.BO.config"), config);
            return dir;
        }

        /// <summary>
        /// Builds the settings XML the service reads: TCP protocol, the given port, and localhost
        /// as address. For port 5000 the port entry reads value="5000".
        /// </summary>
        internal static string Config(int port)
        {
            return "<configuration><u8reportservicesettings>" +
                "<add key=\"ReportServiceProtocol\" value=\"tcp\"/>" +
                "<add key=\"ReportServicePort\" value=\"" + port + "\"/>" +
                "<add key=\"ReportServiceIpAddress\" value=\"localhost\"/>" +
                "</u8reportservicesettings></configuration>";
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port. The listener is stopped
        /// straight away so the service can bind that number itself.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static Process MonoService(string dir)
        {
            // -d sets the service's working folder and -l the lock file that later yields the
            // process id. The wait is capped at 20 seconds so a hung launcher does not block the
            // test.
            var psi = new ProcessStartInfo("mono-service", "-d:" + dir + " -l:" + Path.Combine(dir, "svc.lock") + " UFReportService.exe")
            { UseShellExecute = false, WorkingDirectory = dir };
            var p = Process.Start(psi);
            p.WaitForExit(20000);
            return p;
        }

        static bool Listening(int port)
        {
            // A completed TCP connect counts as listening; a refused connect surfaces as
            // SocketException and counts as not listening.
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        static bool WaitFor(Func<bool> done)
        {
            // Tries up to 100 times with 200 ms between tries, about 20 seconds in all, then
            // evaluates once more so the result reflects the latest state.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(200);
            return done();
        }

        [Fact]
        public void StartedUnderMonoServiceAnswersRemoteCallsAndStopsCleanly()
        {
            int port = FreePort();
            string dir = ServiceDir(Config(port));
            MonoService(dir);
            string lockFile = Path.Combine(dir, "svc.lock");
            // The port must be open before the lock file is read, because the pid is parsed from
            // it on the next line.
            Assert.True(WaitFor(() => Listening(port)), "service does not listen");
            int pid = int.Parse(File.ReadAllText(lockFile).Trim());
            try
            {
                // GetObject only builds a proxy. The ToString call is what travels to the service,
                // and the full type name coming back shows the ReportEngine endpoint answers.
                var helper = (RemoteDataHelper)Activator.GetObject(typeof(RemoteDataHelper), "tcp://localhost:" + port + "/ReportEngine");
                Assert.Equal(typeof(RemoteDataHelper).FullName, helper.ToString());
            }
            finally
            {
                // kill with no signal option sends SIGTERM. It sits in finally so the service is
                // stopped even when the remote call fails.
                Process.Start("kill", pid.ToString()).WaitForExit();
            }
            Assert.True(WaitFor(() => !Listening(port)), "port still open after stop");
        }

        [Fact]
        public void WithoutItsConfigTheServiceDoesNotStart()
        {
            int port = FreePort();
            string dir = ServiceDir(null);
            MonoService(dir);
            string lockFile = Path.Combine(dir, "svc.lock");
            // Passes once the lock file is gone or names a pid with no /proc entry, meaning the
            // service process did not stay up.
            Assert.True(WaitFor(() => !(File.Exists(lockFile) && ProcessAlive(File.ReadAllText(lockFile).Trim()))));
            Assert.False(Listening(port));
        }

        static void LoadPolicy(string xml)
        {
            string dir = ServiceDir(null);
            File.WriteAllText(Path.Combine(dir, "UFReportService.Policy.Parallel.config"), xml);
            // InitParallelConfig is private, so it is called through reflection on a fresh service
            // instance, given the folder path ending in a directory separator.
            typeof(UFReportService.UFReportService).GetMethod("InitParallelConfig", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new UFReportService.UFReportService(), new object[] { dir + Path.DirectorySeparatorChar });
        }

        [Fact]
        public void ParallelPolicyIsReadEnabledDisabledOrBroken()
        {
            // ParallelCenter holds static state, so Items is cleared first to keep entries from
            // earlier loads out of the check.
            ParallelCenter.Items.Clear();
            LoadPolicy("<Policy><Enable>1</Enable><IncludeAll DefaultPriority=\"3\">1</IncludeAll><MaxInServicesCount>8</MaxInServicesCount>" +
                "<MaxWaitingTimeToGrab>30</MaxWaitingTimeToGrab><Reports><Report ID=\"SA[__]Sales\" Priority=\"2\" MaxParallelCount=\"4\"/></Reports></Policy>");
            Assert.True(ParallelCenter.Enable);
            Assert.Equal(3, ParallelCenter.DefaultLevel);
            Assert.True(ParallelCenter.IncludeAll);
            Assert.Equal(8, ParallelCenter.Max);
            Assert.Equal(30, ParallelCenter.WaitingLimit);
            Assert.Equal(4, ((ParallelItem)ParallelCenter.Items["SA[__]Sales"]).MaxParallelCount);

            // Enable 0 turns the center off even right after an enabled load.
            LoadPolicy("<Policy><Enable>0</Enable></Policy>");
            Assert.False(ParallelCenter.Enable);

            // A non-numeric DefaultPriority leaves Enable false although the file sets it to 1.
            LoadPolicy("<Policy><Enable>1</Enable><IncludeAll DefaultPriority=\"x\">1</IncludeAll></Policy>");
            Assert.False(ParallelCenter.Enable);
        }

        static bool ProcessAlive(string pid)
        {
            // Relies on Linux, where each running process has a /proc/<pid> folder.
            return Directory.Exists("/proc/" + pid);
        }
    }
}
