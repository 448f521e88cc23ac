/*
 * A single shared log4net logger named "VelriLia" for the add-in's log entries.
 */
using log4net;

namespace VelriLia.Common
{
    public class LogHelper
    {
        public static readonly ILog Logger = LogManager.GetLogger("VelriLia");
    }
}
