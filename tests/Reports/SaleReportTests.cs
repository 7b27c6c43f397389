/*
 * Runs the sales report classes inside a live report service and checks how far each one gets.
 * ReportServiceHost starts the service once for the test class. It points the login setting's data
 * source at a local listener that accepts and drops each connection, and counts those connections.
 * Each test builds FilterArgs from a compact filter string and a login, then calls GetSql through
 * a ReportEngine activated in the service. The test then checks either that a SqlException came
 * back after the listener was reached, or which source type is returned when no filter is given.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting.Activation;
using System.Threading;
using U8Login;
using UFIDA.U8.UAP.Services.ReportData;
using UFIDA.U8.UAP.Services.ReportElements;
using UFIDA.U8.UAP.Services.ReportFilterService;
using Xunit;

namespace Tests.Reports
{
    // The report service (021) started under mono-service with the sales reports (002) beside it, as the README deploys it;
    // the login's setting names as database server a port here that takes each connection and drops it.
    public sealed class ReportServiceHost : IDisposable
    {
        /// <summary>
        /// Taken from FreePort before the service starts; the settings written for the service
        /// carry this port.
        /// </summary>
        public readonly int Port = ReportService.ReportServiceTests.FreePort();
        private readonly int pid;
        /// <summary>
        /// Bound to port 0 on loopback; its actual port is written into the login setting as the
        /// database server.
        /// </summary>
        private readonly TcpListener database = new TcpListener(System.Net.IPAddress.Loopback, 0);
        /// <summary>
        /// Raised by the accept thread through Interlocked; tests compare it before and after a
        /// call.
        /// </summary>
        public int DatabaseConnections;

        public ReportServiceHost()
        {
            string dir = ReportService.ReportServiceTests.ServiceDir(ReportService.ReportServiceTests.Config(Port));
            // The sales reports and the login interop assembly with its settings sit beside the
            // service so it can load them.
            foreach (string name in new[] { "salereport.dll", "Interop.U8Login.dll", "Interop.U8Login.dll.config" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(dir, name));
            database.Start();
            // Each accepted client is counted and closed at once, so the database login fails.
            // Stop in Dispose makes AcceptTcpClient throw SocketException, which ends the loop. As
            // a background thread it does not keep the test process alive.
            new Thread(() => { try { while (true) { var c = database.AcceptTcpClient(); Interlocked.Increment(ref DatabaseConnections); c.Close(); } } catch (SocketException) { } })
                { IsBackground = true }.Start();
            string settings = Path.Combine(dir, "Interop.U8Login.dll.config");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("Data Source=localhost;",
                "Data Source=127.0.0.1," + ((System.Net.IPEndPoint)database.LocalEndpoint).Port + ";Pooling=false;"));
            Process.Start(new ProcessStartInfo("mono-service", "-d:" + dir + " -l:" + Path.Combine(dir, "svc.lock") + " UFReportService.exe")
                { UseShellExecute = false }).WaitForExit(20000);
            // Waits up to about 20 seconds for the service port before reading the pid from the
            // lock file.
            for (int i = 0; i < 100 && !Listening(); i++) Thread.Sleep(200);
            pid = int.Parse(File.ReadAllText(Path.Combine(dir, "svc.lock")).Trim());
        }

        bool Listening()
        {
            try { using (new TcpClient("127.0.0.1", Port)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>A client's report engine, activated in the service.</summary>
        public ReportEngine Engine()
        {
            // Passing a UrlAttribute as activation attribute makes remoting create the
            // ReportEngine inside the service and return a proxy, so GetSql runs there.
            return (ReportEngine)Activator.CreateInstance(typeof(ReportEngine), null,
                new object[] { new UrlAttribute("tcp://localhost:" + Port + "/ReportEngine") });
        }

        public void Dispose()
        {
            // Stops the service first, then the listener, which also ends the accept thread.
            Process.Start("kill", pid.ToString()).WaitForExit();
            database.Stop();
        }
    }

    /// <summary>
    /// Sharing the collection with the service tests keeps xUnit from running them at the same
    /// time. IClassFixture gives every test here one shared host.
    /// </summary>
    [Collection("ReportService")]
    public class SaleReportTests : IClassFixture<ReportServiceHost>
    {
        private readonly ReportServiceHost host;

        public SaleReportTests(ReportServiceHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Signs in, then builds the interop login object from the resulting user token, which is
        /// the form the reports take.
        /// </summary>
        static clsLogin Login()
        {
            var signIn = new SelsaRo.U8.Framework.Login.UI.clsLogin();
            signIn.login("SA", "demo", "", "localhost", "2015-06-30", "default@001", "", false);
            clsLogin login = new clsLoginClass();
            login.ConstructLogin(signIn.userToken);
            return login;
        }

        // filter: "key=value1|value2;…"
        static FilterArgs Args(string filter, string filterString, bool wrapped)
        {
            FilterSrv flt = null;
            if (filter != null)
            {
                flt = new FilterSrv();
                foreach (string item in filter.Split(';'))
                {
                    // "imonth=1|6" becomes Add("imonth", "1", "6"), while "cwhcode=01" becomes
                    // Add("cwhcode", "01", "") as there is no second value. Commas are kept, so
                    // "DocType=1,2" passes "1,2" as one value.
                    string[] kv = item.Split('='), values = kv[1].Split('|');
                    flt.Add(kv[0], values[0], values.Length > 1 ? values[1] : "");
                }
            }
            clsLogin login = Login();
            // wrapped chooses whether the reports get the login inside a U8LoginInfor or the bare
            // clsLogin, so both forms are covered.
            var e = new FilterArgs(new CustomDataSource { SQL = "tempdb..tmp_sa_test", FilterString = filterString },
                wrapped ? (object)new U8LoginInfor(login) : login, flt);
            e.Args["filterresultdic"] = new Dictionary<string, string> { { "ccuscode", "cCusCode = N'C01'" } };
            return e;
        }

        [Theory]
        [InlineData("SalePlanReportSource", "iyear=2015;imonth=1|6;cdepcode=01|09;refercount=1", null, true)]
        [InlineData("clsReportDDYJ", "dcurdate=2015-06-30;ipreday=3;ioverday=5;ccuscode=C01", null, false)]
        [InlineData("clsReportDDZXTJB", "orderstate=未关闭;组合套件=1", "orderstate = '未关闭'", true)]
        [InlineData("clsReportDDZXTJB", "dKeepDate=2015-01-01;orderstate=未关闭", "dKeepDate >= '2015-01-01' AND orderstate = '未关闭' AND cCusCode = '001'", false)]
        [InlineData("clsReportFYFX", "DocType=1,2;DocState=0;DepCode=01;PersonCode=P1;DocDate=2015-01-01|2015-06-30", null, false)]
        [InlineData("clsReportNCS", "cwhcode=01", null, true)]
        [InlineData("clsReportXSQKFX", "refercount=1;isshowoverorder=1;ccuscode=C01", null, false)]
        [InlineData("clsReportXYYEB", "repstyle=客户;ddate=2015-01-01|2015-06-30;ccuscode=C01|C09", null, true)]
        public void ReportReachedByNameThroughTheServiceFailsOnlyAtTheDatabase(string report, string filter, string filterString, bool wrapped)
        {
            // The count is read before the call so any connection the call makes shows as an
            // increase.
            int before = host.DatabaseConnections;
            // The SqlException comes from the dropped connection. The count rising shows the
            // report used the setting's data source rather than failing earlier.
            Assert.Throws<SqlException>(() => host.Engine().GetSql("salereport", "salereport." + report, Args(filter, filterString, wrapped)));
            Assert.True(host.DatabaseConnections > before, "no connection reached the database server of the setting");
        }

        [Fact]
        public void WithoutAFilterFeeAndCreditReportsReturnBeforeTheDatabase()
        {
            // With no filter, these two report classes hand back a data source of their own type
            // and throw nothing.
            Assert.Equal(CustomDataSourceTypeEnum.StoredProc, host.Engine().GetSql("salereport", "salereport.clsReportFYFX", Args(null, null, true)).Type);
            Assert.Equal(CustomDataSourceTypeEnum.SP, host.Engine().GetSql("salereport", "salereport.clsReportXYYEB", Args(null, null, false)).Type);
        }
    }
}
