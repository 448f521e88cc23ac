using System;
using System.Collections.ObjectModel;

namespace AlreFen.UI
{
    /// <summary>
    /// One entry of the chat list; the template shows RoleChatData.
    /// </summary>
    public class MessageListItemViewModel
    {
        /// <summary>
        /// The position the item took when it was added.
        /// </summary>
        public int Idx { get; set; }

        public RoleType Role { get; set; }

        public MsgType MsgType { get; set; }

        public ChatMessageViewModel RoleChatData { get; set; }

        /// <summary>
        /// Removes count items from start on. Items past the end of the list are skipped.
        /// </summary>
        public static void RemoveRange(ObservableCollection<MessageListItemViewModel> list, int start, int count)
        {
            // Removing from the end keeps the indexes of the items still to remove.
            for (int i = Math.Min(start + count, list.Count) - 1; i >= Math.Max(start, 0); i--)
            {
                list.RemoveAt(i);
            }
        }
    }
}
