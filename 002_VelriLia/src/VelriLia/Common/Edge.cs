/*
 * Plain data holder for one link between two string keys; properties are settable, unchecked and
 * have no defaults.
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
   public class Edge
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Relationship { get; set; }
        public string Direction { get; set; }
        public string Color { get; set; }
        public Dictionary<string, object> Properties { get; set; }
    }
}
