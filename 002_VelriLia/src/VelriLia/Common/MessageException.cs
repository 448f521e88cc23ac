/*
 * Stores an error report as plain data: a user id, the exception text, a terminal, a MAC and a
 * timestamp. It does not derive from System.Exception, so it cannot be thrown.
 */
using System;
namespace VelriLia.Common
{
    public class MessageException
    {
        private string userId;

        private string exception;

        private string terminal;

        private string mac;

        private DateTime date;
        public string UserId { get => userId; set => userId = value; }
        public string Exception { get => exception; set => exception = value; }
        public string Terminal { get => terminal; set => terminal = value; }
        public string Mac { get => mac; set => mac = value; }
        public DateTime Date { get => date; set => date = value; }

        /// <summary>
        /// The empty constructor leaves the strings null and Date at DateTime.MinValue, so an
        /// instance can be created first and filled through the setters.
        /// </summary>
        public MessageException() { }

        public MessageException(string userId, string exception, string terminal, string mac, DateTime date)
        {
            this.UserId = userId;
            this.Exception = exception;
            this.Terminal = terminal;
            this.Mac = mac;
            this.Date = date;
        }
    }
}
