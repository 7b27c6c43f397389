// Stand-in for Prism's presentation event (Microsoft.Practices.Composite.Presentation.Events), which is
// not served on NuGet: the portal's event classes derive from it; nothing in the repository publishes
// or subscribes through it.
namespace Microsoft.Practices.Composite.Presentation.Events
{
    public class CompositePresentationEvent<TPayload>
    {
    }
}
