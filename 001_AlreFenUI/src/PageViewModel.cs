namespace AlreFen.UI
{
    /// <summary>
    /// The DataContext of the chat page (MainGrid); nothing binds to it yet.
    /// </summary>
    public class PageViewModel
    {
    }
}
