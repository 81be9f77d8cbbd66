using System.Collections.Generic;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// An id with the range its value must lie in.
    /// </summary>
    public class PairVO<TId, TValue>
    {
        public TId id;
        public KeyValuePair<TValue, TValue>? pair;
    }
}
