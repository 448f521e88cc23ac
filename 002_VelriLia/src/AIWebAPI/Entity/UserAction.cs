/*
 * Records that a user invoked a named function of a named plugin at a given time. The constructor
 * fills all four properties, and they stay settable afterwards.
 */
using System;

namespace AIWebAPI.Entity
{
    public class UserAction
    {
        public UserAction(string username, string pluginname, string functionname, DateTime date)
        {
            UserName = username;
            PluginName = pluginname;
            FunctionName = functionname;
            Date = date;
        }

        public string UserName { get; set; }

        public string PluginName { get; set; }

        public string FunctionName { get; set; }

        public DateTime Date { get; set; }
    }
}
