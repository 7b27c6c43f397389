// Stand-in for the report engine (UFIDA.U8.UAP.Services.ReportElements), a host that is not in the
// repository: only the members the report service and its report clients call, each doing the plain work its name says.
using System;
using System.Collections;

namespace UFIDA.U8.UAP.Services.ReportElements
{
    public static class ClientReportContext
    {
        public static bool bInServerProcess;
    }

    public static class StaticAssemlyHash
    {
        public static readonly Hashtable hash = Hashtable.Synchronized(new Hashtable());
    }

    public static class DefaultConfigs
    {
        public static string CachePath { get; set; }
    }

    public class ParallelItem
    {
        public ParallelItem(string id, int priority, int maxParallelCount)
        {
            Id = id;
            Priority = priority;
            MaxParallelCount = maxParallelCount;
        }

        public string Id { get; private set; }
        public int Priority { get; private set; }
        public int MaxParallelCount { get; private set; }
    }

    public static class ParallelCenter
    {
        public static readonly Hashtable Items = Hashtable.Synchronized(new Hashtable());
        public static bool Enable { get; set; }
        public static int DefaultLevel { get; set; }
        public static bool IncludeAll { get; set; }
        public static int Max { get; set; }
        public static int WaitingLimit { get; set; }

        public static void AddAParallelItem(string id, ParallelItem item)
        {
            Items[id] = item;
        }
    }

    public class ReportEngine : MarshalByRefObject
    {
        /// <summary>Runs a report's custom data source: the named class of the named assembly fills the
        /// temp table of e.DataSource; the data source comes back with the type the class set.</summary>
        public ReportFilterService.CustomDataSource GetSql(string assemblyName, string className, ReportFilterService.FilterArgs e)
        {
            Type type = System.Reflection.Assembly.Load(assemblyName).GetType(className, true);
            ((ReportFilterService.IGetSql)Activator.CreateInstance(type)).GetSql(e);
            return e.DataSource;
        }
    }

    public class RemoteDataHelper : MarshalByRefObject
    {
    }
}
