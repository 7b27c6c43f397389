/*
 * Hosts the report service process: it hooks handlers that write unhandled exceptions to Trace,
 * then passes a single UFReportService instance to the service control manager, which runs it
 * until stopped.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Threading;
using System.Diagnostics;
namespace UFReportService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[] 
			{ 
				new UFReportService()
			};
			// ServiceBase.Run blocks until the service stops, so the handlers must be attached
			// before this call.
			ServiceBase.Run(ServicesToRun);
        }

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			//errorlog
			Trace.WriteLine("Unhandled error: " + e.Exception.Message);
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Trace.WriteLine("CurrentDomainUnhandled error: " + e.ExceptionObject.ToString());
		}

    }
}
