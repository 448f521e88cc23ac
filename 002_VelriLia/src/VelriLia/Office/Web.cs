/*
 * Both static members return true without reading their input or doing anything with a browser.
 */
namespace VelriLia.Office
{
    public class Web
    {
        public static bool IsDefaultBrowserChrome() => true;
        public static bool OpenBrowser(string url) => true;
    }
}
