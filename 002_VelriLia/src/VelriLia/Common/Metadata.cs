/*
 * Stores creation date, last update and description, all as unparsed strings.
 */
namespace VelriLia.Common
{
    public class Metadata
    {
        public string CreatedDate { get; set; }
        public string LastUpdated { get; set; }
        public string Description { get; set; }
    }
}
