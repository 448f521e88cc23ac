/*
 * Records an exception report as text, with user id, terminal, MAC and timestamp. It is a plain
 * data class, not derived from System.Exception.
 */
using System;

namespace PostData
{
    public class MessageException
    {
        public string UserId { get; set; }
        public string Exception { get; set; }
        public string Terminal { get; set; }
        public string Mac { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Leaves every string null and Date at DateTime.MinValue until the properties are
        /// assigned.
        /// </summary>
        public MessageException()
        {

        }
        public MessageException(string userId,string exception,string terminal,string mac,DateTime date)
        {
            UserId = userId;
            Exception= exception;
            Terminal = terminal;
            Mac = mac;
            Date = date;
        }
    }
}
