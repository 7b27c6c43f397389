/*
 * Runs a Windows service that exposes report objects over .NET Remoting. OnStart loads
 * parallel-run limits, sets the shared cache folder, reads protocol, port and host from an XML
 * settings file, registers a TCP or HTTP channel and the remoted types, then starts a one-second
 * timer. The timer clears day-old cache folders every 30 minutes. OnStop unregisters the channel
 * by name, clears old caches and stops the timer. The installer registers the service under
 * LocalSystem with automatic start.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Timers;
using System.Net;
using System.Diagnostics;
using System.Xml;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using UFIDA.U8.UAP.Services.ReportElements;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels.Http;
using System.Globalization;
using System.IO;

namespace UFReportService
{
	public class UFReportService : System.ServiceProcess.ServiceBase
	{
		private System.Timers.Timer _timer; 
		private int _times = 0;
 
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public UFReportService()
		{
			// 该调用是 Windows.Forms 组件设计器所必需的。
			InitializeComponent();
		}
 
 

		/// <summary>
		/// 设置具体的操作，以便服务可以执行它的工作。
		/// </summary>
		protected override void OnStart(string[] args)
		{
			ClientReportContext.bInServerProcess = true;

			Hashtable ht = StaticAssemlyHash.hash;

			//指定该家安文化
			Application.CurrentCulture = new CultureInfo("zh-CN");
			
			string _path = System.IO.Path.GetDirectoryName(typeof(UFReportService).Assembly.Location);
			// The install directory gets a trailing separator so the file names below can be
			// appended directly.
			if(! _path.EndsWith(Path.DirectorySeparatorChar.ToString()))_path+=Path.DirectorySeparatorChar;

			//First, load parallel config
			InitParallelConfig(_path);

			string _cachepath = Path.GetFullPath(Path.Combine(_path, "..", "ReportCache")) + Path.DirectorySeparatorChar;
			DefaultConfigs.CachePath = _cachepath;

			// load config
			bool useHttpChannel = false;
			string _port = "9023";
            bool _ipAddress = false;
            string _machineName = "";
            string _configpath = System.Text.RegularExpressions.Regex.Replace(_path, @"\\uap\\", @"\AppServer\", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            _configpath += @"SelsaRo.U8.Framework.Login.BO.config";

            XmlDocument _doc = new XmlDocument();
            _doc.Load(_configpath);

            XmlNamespaceManager _nsMgr = new XmlNamespaceManager(_doc.NameTable);
            string _ns = _doc.DocumentElement.NamespaceURI;
            _nsMgr.AddNamespace("prefix", _doc.DocumentElement.NamespaceURI);
            
            // Each lookup assumes its element exists; a missing section or key yields null, the
            // member access throws, and OnStart fails.
            XmlNode _node = _doc.DocumentElement.SelectSingleNode("prefix:u8reportservicesettings", _nsMgr);

            XmlElement _aNode = _node.SelectSingleNode("prefix:add[@key='ReportServiceProtocol']", _nsMgr) as XmlElement;

	        // Only the exact value "tcp" selects TCP; anything else, including "TCP", selects
	        // HTTP.
	        useHttpChannel = (_aNode.GetAttribute("value") == "tcp" ? false : true);

			_aNode = _node.SelectSingleNode("prefix:add[@key='ReportServicePort']", _nsMgr) as XmlElement;
            _port = _aNode.GetAttribute("value");  


            _aNode = _node.SelectSingleNode("prefix:add[@key='ReportServiceIpAddress']", _nsMgr) as XmlElement;
            _machineName = _aNode.GetAttribute("value").Trim();  
			
			//Configuration channel's properties
			BinaryServerFormatterSinkProvider _serverprovider = new BinaryServerFormatterSinkProvider();
			BinaryClientFormatterSinkProvider _clientprovider = new BinaryClientFormatterSinkProvider();
			_serverprovider.TypeFilterLevel = TypeFilterLevel.Low;

			IDictionary _pr = new Hashtable();
			// OnStop finds the channel by this name to unregister it, so the two names must stay
			// in step.
			_pr["name"]  = "UFReportServiceChannel";
			_pr["port"] = _port;
			_pr["rejectRemoteRequests"] = false;
			_pr["useIpAddress"] = false;
            // An empty configured address falls back to the local host name.
            if (_machineName != "")
                _pr["machineName"] = _machineName;
            else
                _pr["machineName"] = Dns.GetHostName();

			// register channel
            if (useHttpChannel)
            {
                HttpChannel channel = new HttpChannel(_pr, _clientprovider, _serverprovider);
                ChannelServices.RegisterChannel(channel);
            }
			else
			{
                TcpChannel channel = new TcpChannel(_pr, _clientprovider, _serverprovider);
                ChannelServices.RegisterChannel(channel);
			}
			
			//Register Service
			RemotingConfiguration.ApplicationName = "ReportEngine";
			// ReportEngine is client-activated, so each client gets its own stateful instance;
			// RemoteDataHelper is SingleCall at URI ReportEngine, so every call gets a fresh
			// object.
			RemotingConfiguration.RegisterActivatedServiceType(typeof(ReportEngine));
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteDataHelper), "ReportEngine", WellKnownObjectMode.SingleCall);
			// Off sends full exception details back to remote callers, not only to local ones.
			RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;

			//setup _timeper
			_timer = new System.Timers.Timer();
			// Ticks every 1000 ms; _timer_Elapsed counts ticks rather than using a 30-minute
			// interval.
			_timer.Interval = 1000;
			_timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
			_times = 0;
			_timer.Start();
			
			// Each start deletes an existing event source and its whole log, then recreates them;
			// any failure here is ignored so the service still runs.
			try
			{
				//Add event log
				if (EventLog.SourceExists("UFIDA ReportService"))
				{
					string logname = EventLog.LogNameFromSourceName("UFIDA ReportService", ".");
					EventLog.DeleteEventSource("UFIDA ReportService");
					EventLog.Delete(logname);
				}

				EventLog.CreateEventSource("UFIDA ReportService", "UFIDA ReportService Log");
			}
			catch
			{
			}
		}
  
		protected override void OnStop()
		{
			IChannel[] chanels = ChannelServices.RegisteredChannels;
			foreach(IChannel c in chanels)
			{
				// Only the channel registered by OnStart is matched; other channels in the process
				// stay registered.
				if (c.ChannelName == "UFReportServiceChannel")
					ChannelServices.UnregisterChannel(c);
			}

			DeleteCaches();
			_timer.Stop();
		}
		
		/// <summary>
		/// Reads UFReportService.Policy.Parallel.config from configpath, which must end with a
		/// separator. A missing Enable element or the value 0 disables parallel control. Otherwise
		/// IncludeAll with its DefaultPriority attribute, MaxInServicesCount, MaxWaitingTimeToGrab
		/// and Reports are all required. Any exception, such as a missing file, element or
		/// attribute or a non-numeric value, disables parallel control, though items already added
		/// stay registered.
		/// </summary>
		private void InitParallelConfig(string configpath)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(configpath + @"UFReportService.Policy.Parallel.config");

				XmlNamespaceManager _nsMgr = new XmlNamespaceManager(doc.NameTable);
				string _ns = doc.DocumentElement.NamespaceURI;
				_nsMgr.AddNamespace("prefix", doc.DocumentElement.NamespaceURI);

				XmlNode node = doc.DocumentElement.SelectSingleNode("prefix:Enable", _nsMgr);
				if (node == null || node.InnerText.Trim()=="0")
				{
					ParallelCenter.Enable = false;
				}
				else
				{
					ParallelCenter.Enable = true;

					node = doc.DocumentElement.SelectSingleNode("prefix:IncludeAll", _nsMgr);
					ParallelCenter.DefaultLevel = Convert.ToInt32(node.Attributes["DefaultPriority"].Value.Trim());
					ParallelCenter.IncludeAll = (node.InnerText.Trim()=="0")?false:true;
					
					ParallelCenter.Max = Convert.ToInt32(doc.DocumentElement.SelectSingleNode("prefix:MaxInServicesCount", _nsMgr).InnerText.Trim());
					ParallelCenter.WaitingLimit = Convert.ToInt32(doc.DocumentElement.SelectSingleNode("prefix:MaxWaitingTimeToGrab", _nsMgr).InnerText.Trim());

					node = doc.DocumentElement.SelectSingleNode("prefix:Reports", _nsMgr);
					// Each child needs ID, Priority and MaxParallelCount attributes; the ID is
					// also the key passed to AddAParallelItem.
					foreach(XmlNode item in node.ChildNodes)
					{
						string id = item.Attributes["ID"].Value.Trim();
						int pri = Convert.ToInt32(item.Attributes["Priority"].Value.Trim());
						int maxc = Convert.ToInt32(item.Attributes["MaxParallelCount"].Value.Trim());
						ParallelCenter.AddAParallelItem(id, new ParallelItem(id,pri,maxc));
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message);
				ParallelCenter.Enable = false;
			}
		}

		#region FUNCTIONS

		/// <summary>
		/// Runs on each one-second tick. After 1800 ticks (30 minutes) it resets the count, removes
		/// expired caches and forces a garbage collection. Exceptions are swallowed so the timer
		/// keeps running.
		/// </summary>
		private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				_times++;

				if (_times == 1800)		//30 Min
				{
					_times = 0;
					DeleteCaches();
					System.GC.Collect();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Deletes each cache subfolder created at least 24 hours ago. TimeSpan.Days counts whole
		/// days, so a folder made 23 hours ago gives 0 and is kept, while one made 25 hours ago
		/// gives 1 and is removed with its contents. Files in the cache root are untouched, and the
		/// first exception silently ends the pass.
		/// </summary>
		private void DeleteCaches()		//just delete expire cache file
		{
			try
			{
				if (!string.IsNullOrEmpty(DefaultConfigs.CachePath)) 
				{
					string[] folders = Directory.GetDirectories(DefaultConfigs.CachePath);
					for (int i = folders.Length - 1; i >= 0; i--)
					{
						string fpath = folders[i];
						DateTime dt = Directory.GetCreationTime(fpath);
                    	
						if ((DateTime.Now - dt).Days > 0)
							Directory.Delete(fpath, true);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Removes every cache subfolder regardless of age. As in DeleteCaches, an empty path skips
		/// the work and the first failure stops the pass.
		/// </summary>
		private void DeleteAllCaches()
		{
			try
			{
				if (!string.IsNullOrEmpty(DefaultConfigs.CachePath))
				{
					string[] folders = Directory.GetDirectories(DefaultConfigs.CachePath);
					for (int i = folders.Length - 1; i >= 0; i--)
					{
						string fpath = folders[i];
						Directory.Delete(fpath, true);
					}
				}
			}
			catch
			{
			}
		}
		#endregion
   
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal, not when called from a
			// finalizer.
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		 
		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// SimpleService
			// 
			this.ServiceName = "UFReportService";
		}
		#endregion
	}
	
	#region ReportInstaller

	[RunInstaller(true)]
	public class UFReportInstaller:System.Configuration.Install.Installer
	{
		ServiceInstaller _serviceinstaller;
		ServiceProcessInstaller	_processinstaller;

		public UFReportInstaller()
		{
			_serviceinstaller = new ServiceInstaller();
			_processinstaller = new ServiceProcessInstaller();

			_processinstaller.Account = ServiceAccount.LocalSystem;
			_serviceinstaller.StartType = ServiceStartMode.Automatic;
			// Must equal the ServiceName set in InitializeComponent so the installed entry matches
			// the running service.
			_serviceinstaller.ServiceName = "UFReportService"; 

			this.Installers.Add(_serviceinstaller);
			this.Installers.Add(_processinstaller);
        }
    }
	#endregion
}
