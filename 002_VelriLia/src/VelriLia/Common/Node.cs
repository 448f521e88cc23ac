/*
 * Represents a graph node by id and label, plus optional type, color and a free-form property map.
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class Node
    {
        public string Id { get; set; }

        public string Label { get; set; }

        public string Type { get; set; } // 可选：用于定义节点类型

        public string Color { get; set; } // 可选：用于自定义颜色

        /// <summary>
        /// Stays null unless assigned; values may be of any type.
        /// </summary>
        public Dictionary<string, object> Properties { get; set; } // 可选：自定义属性
    }
}
