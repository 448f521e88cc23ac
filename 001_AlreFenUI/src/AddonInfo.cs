namespace AlreFen.UI
{
    /// <summary>
    /// The add-on chosen for the next message, such as a knowledge hub picked with "@".
    /// </summary>
    public class AddonInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The image shown in the tag, when it names a file.
        /// </summary>
        public string FilePath { get; set; }

        public string ShortName { get; set; }

        public string Info { get; set; }

        public string AddonType { get; set; }

        public string Id { get; set; }
    }
}
