/*
 * Bundles metadata, nodes, edges and triplets; no list is created, so each starts null.
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class KnowledgeGraph
    {
        public Metadata Metadata { get; set; }
        public List<Node> Nodes { get; set; }
        public List<Edge> Edges { get; set; }
        public Triplets Triplets { get; set; }
    }
}
