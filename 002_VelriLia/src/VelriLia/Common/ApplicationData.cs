/*
 * Holds one project record: its id, name, description, owner user id, creation time, two integer
 * fields named IsPublish and Type, and an enabled flag.
 */
using System;

namespace VelriLia.Common
{
    public class ApplicationData
    {
        public string Id { get; set; }
        public string ProjectName { get; set; }
        public string Description { get; set; }
        public string UserId { get; set; }
        public DateTime CreateTime { get; set; }
        public int IsPublish { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// A new record counts as enabled unless code sets this to false.
        /// </summary>
        public bool IsEnabled { get; set; } = true;


        /// <summary>
        /// Formatting the object as text yields ProjectName, which is null if no name was set.
        /// </summary>
        public override string ToString()
        {
            return ProjectName;
        }
    }
}
