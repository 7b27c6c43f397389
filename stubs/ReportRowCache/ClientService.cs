// Stand-in for the report client's service proxy (ClientService) to the report server's row
// cache, which nothing here serves. The host gives it a report's result rows under the report's
// cache id; PageTo then asks for a range of them and GetABlockWait hands them out block by block.
using System.Collections.Generic;
using UFIDA.U8.Report.SLElements;

namespace UFIDA.U8.Report.SLServiceProxy
{
    public class ClientService
    {
        private const int BlockSize = 100;

        private readonly Dictionary<string, SemiRows> caches = new Dictionary<string, SemiRows>();
        private readonly Queue<SemiRows> blocks = new Queue<SemiRows>();
        private volatile bool complete = true;

        /// <summary>Keeps the rows of a report under its cache id, in order.</summary>
        public void Put(string cacheId, IEnumerable<SemiRow> rows)
        {
            SemiRows cached = new SemiRows();
            cached.AddRange(rows);
            lock (caches)
            {
                caches[cacheId] = cached;
            }
        }

        /// <summary>
        /// Asks for the rows after index <paramref name="from"/> up to and including index
        /// <paramref name="to"/> (from -1: from the first row). The rows become blocks that
        /// GetABlockWait returns; bComplete is false until the last block is taken.
        /// </summary>
        public void PageTo(string cacheId, int from, int to, bool wait)
        {
            SemiRows cached;
            lock (caches)
            {
                if (!caches.TryGetValue(cacheId ?? "", out cached))
                    cached = new SemiRows();
            }
            lock (blocks)
            {
                blocks.Clear();
                SemiRows block = new SemiRows();
                for (int i = from + 1; i <= to && i < cached.Count; i++)
                {
                    block.Add(cached[i]);
                    if (block.Count == BlockSize)
                    {
                        blocks.Enqueue(block);
                        block = new SemiRows();
                    }
                }
                blocks.Enqueue(block);
                complete = false;
            }
        }

        public bool bComplete
        {
            get { return complete; }
        }

        /// <summary>The next block of the rows asked for; the last one sets bComplete.</summary>
        public SemiRows GetABlockWait()
        {
            lock (blocks)
            {
                if (blocks.Count == 0)
                {
                    complete = true;
                    return null;
                }
                SemiRows block = blocks.Dequeue();
                if (blocks.Count == 0)
                    complete = true;
                return block;
            }
        }
    }
}
