// Stand-in for Prism's event aggregator contract (Microsoft.Practices.Composite.Events), which is not
// served on NuGet: a scenario holds one; nothing in the repository calls it.
namespace Microsoft.Practices.Composite.Events
{
    public interface IEventAggregator
    {
    }
}
