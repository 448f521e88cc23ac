namespace AlreFen.UI
{
    /// <summary>
    /// The DataContext Init gives the chat page (MainGrid). It holds no values: the page's bindings
    /// resolve against ChatingAreaGrid's ChatStatusViewModel, AddonInfoTag's file info and the list items.
    /// </summary>
    public class PageViewModel
    {
    }
}
