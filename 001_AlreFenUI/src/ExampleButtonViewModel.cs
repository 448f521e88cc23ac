namespace AlreFen.UI
{
    /// <summary>
    /// An example shown while the conversation is empty; a click puts ChatText into the input.
    /// </summary>
    public class ExampleButtonViewModel
    {
        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Shown as a system message on click when not empty.
        /// </summary>
        public string SystemTip { get; set; }

        public string ChatText { get; set; }

        /// <summary>
        /// Sends ChatText right away on click.
        /// </summary>
        public bool AutoSendChat { get; set; }
    }
}
