/*
 * A head, relation and tail triple, and a list of them serialized under "Triplet".
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class Triplet
    {
        public string Head { get; set; }
        public string Relation { get; set; }
        public string Tail { get; set; }
    }

    public class Triplets
    {
        public List<Triplet> Triplet { get; set; }
    }
}
