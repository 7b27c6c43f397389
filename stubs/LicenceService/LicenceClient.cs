// Stand-in for the licence service that the portal asks before a product is started (a licence seat
// taken) or stopped (the seat given back), which is not to be had here. It refuses every request and
// says why; it grants no licence, makes no key and has no trial.
namespace LicenceService
{
    public class LicenceClient
    {
        /// <summary>Asks to start the product; always refused.</summary>
        public bool RequestStart(object productId, out string reason)
        {
            reason = Refusal("start", productId);
            return false;
        }

        /// <summary>Asks to stop the product and give its seat back; always refused.</summary>
        public bool RequestStop(object productId, out string reason)
        {
            reason = Refusal("stop", productId);
            return false;
        }

        private static string Refusal(string request, object productId)
        {
            return string.Format("No licence service is reachable: the request to {0} product '{1}' is refused.",
                request, productId);
        }
    }
}
