/*
 * Runs a WPF chat panel. It keeps an observable list of message view models bound to
 * ChatMessageListBox, and user, assistant, thinking and system entries can be added to that list
 * from any thread because each add is moved onto the dispatcher. While _isReceiving is set,
 * streamed answer and thinking text is appended to the last assistant entry. The input box opens
 * two pop-ups: input of the form "/word" lists templates from _cmds, and an "@word" token lists
 * ApplicationData projects from _kHubs; the list's web controls are collapsed while either pop-up
 * is visible. Sending happens outside this class: SendChatBtn_Click only raises the button's
 * Click, and the host reports progress through SetLoadingStatus, UpdateThinkingMessage,
 * UpdateMessage and AddAssistantMessage, after Init has bound the list and built the example
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using VelriLia.Common;
using MessageBox = System.Windows.MessageBox;

namespace AlreFen.UI
{
    /// <summary>
    /// ChatUI.xaml 的交互逻辑
    /// </summary>
    public partial class ChatUI : UserControl
    {
        /// <summary>
        /// Prompt templates used for the "/" suggestions and the example buttons. The constructor
        /// assigns the caller's list itself, so UpdateExampleButtons sorts that same list in place.
        /// </summary>
        private List<PromptTemp> _cmds = new List<PromptTemp>();
        /// <summary>
        /// Source of ChatMessageListBox. Each entry gets Idx equal to the list count at creation,
        /// so Idx matches its position; RemoveRange calls and the last-entry checks in
        /// UpdateMessage and UpdateThinkingMessage rely on that.
        /// </summary>
        ObservableCollection<MessageListItemViewModel> _chatMessages = new ObservableCollection<MessageListItemViewModel> { };
        /// <summary>
        /// Kept by ChatMessageListBox_ScrollChanged. ScrollToBottom does nothing while it is false,
        /// so a reader scrolled up in the history is not pulled down when new content arrives.
        /// </summary>
        private bool isAtBottom = true;
        /// <summary>
        /// Bound to AddonInfoTag in InitChatBindings; SetAddonStatus writes its name, info and
        /// image.
        /// </summary>
        private AddonViewModel _addonInfo = new AddonViewModel();
        /// <summary>
        /// Becomes the DataContext of MainGrid in Init.
        /// </summary>
        private PageViewModel _pageInfo = new PageViewModel();
        /// <summary>
        /// Filled by UpdateExampleButtons with at most five entries and used as the ItemsSource of
        /// ExamplePanelControlBox.
        /// </summary>
        private ObservableCollection<ExampleButtonViewModel> _examples = new ObservableCollection<ExampleButtonViewModel>();
        /// <summary>
        /// DataContext of ChatingAreaGrid. HasChatingContent is set to true on each AddChatItem and
        /// to false when the list is cleared or emptied.
        /// </summary>
        ChatStatusViewModel _chatStatus = new ChatStatusViewModel();
        /// <summary>
        /// Projects offered after "@"; the constructor assigns the caller's list.
        /// </summary>
        List<ApplicationData> _kHubs = new List<ApplicationData>();
        /// <summary>
        /// Gate for incoming answers: AddAssistantMessage, UpdateMessage and UpdateThinkingMessage
        /// drop their input while it is false. SetLoadingStatus sets and clears it, and the stop
        /// button clears it through SetLoadingStatus(false).
        /// </summary>
        private bool _isReceiving;


        /// <summary>
        /// Sets itself as DataContext, but the list, bindings and examples are only wired when Init
        /// is called afterwards.
        /// </summary>
        public ChatUI(List<PromptTemp> cmds,List<ApplicationData> kHubs)
        {
            InitializeComponent();
            DataContext = this;
            _cmds = cmds;
            _kHubs = kHubs;
        }

        /// <summary>
        /// Holds the selected addon, or null after SetAddonInfo(false, ...).
        /// </summary>
        public AddonInfo AddonInfo { get; set; }
        /// <summary>
        /// Raised by ExportBtn_Click, and only after CopyTaskContent has copied the entry's text.
        /// </summary>
        public event EventHandler OnExportBtnClick;
        /// <summary>
        /// Carries the path of a single JPEG captured from an entry's web control.
        /// </summary>
        public event EventHandler<ExportImagesEventArgs> OnExportWebViewBtnClick;
        /// <summary>
        /// Carries the image paths already stored on the entry's view model.
        /// </summary>
        public event EventHandler<ExportImagesEventArgs> OnExportImagesBtnClick;
        /// <summary>
        /// Called from Init. BindProjectRelatedEvents ignores calls after the first, so calling
        /// Init again does not subscribe the handlers twice.
        /// </summary>
        private void InitChatBindings()
        {
            ChatMessageListBox.ItemsSource = _chatMessages;
            BindProjectRelatedEvents();
            AddonInfoTag.DataContext = _addonInfo;
        }

        /// <summary>
        /// 确保流式最后一问响应后，将最后一条为system的消息清空
        /// </summary>
        private void ClearLastUserChatMessage()
        {
            // Removes at most one entry, and only when it is the last one.
            try
            {


                // 如果不是UI线程，切换到UI线程执行
                if (!this.Dispatcher.CheckAccess())
                {
                    // Invoke blocks until the UI thread has run the removal, so callers on worker
                    // threads see the list already updated.
                    this.Dispatcher.Invoke(() => ClearLastUserChatMessage());
                    return;
                }

                if (_chatMessages.Count > 0)
                {
                    var msgItem = _chatMessages.Last();
                    // Only a trailing System entry that is neither Thinking nor SysError is
                    // removed. For example, a SysInfo status line is dropped when the answer
                    // arrives, while an error line stays visible.
                    if (msgItem.Role == RoleType.System && msgItem.MsgType != MsgType.Thinking && msgItem.MsgType != MsgType.SysError)
                    {
                        _chatMessages.Remove(msgItem);
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// 添加用户消息
        /// </summary>
        /// <param name="message"></param>
        public void AddUserMessage(string message)
        {
            //无论当前在哪个线程，都转到UI线程
            if (!this.Dispatcher.CheckAccess())
            {
                // Runs this same method on the UI thread with the same text and waits for it to
                // finish.
                this.Dispatcher.Invoke(new Action<string>(this.AddUserMessage), new object[] { message });
                return;
            }

            // With three entries already in the list, the new user entry gets Idx 3, which is its
            // position after the add.
            var msgItem = new MessageListItemViewModel() { Idx = _chatMessages.Count, Role = RoleType.User, MsgType = MsgType.AssisText };
            var chatItem = new ChatMessageViewModel()
            {
                ChatText = message,
                Intact = true,
                MessageListItemViewModel = msgItem
            };
            // The back-link lets the reconfirm button go from the bound ChatMessageViewModel to
            // its Idx.
            msgItem.RoleChatData = chatItem;
            AddChatItem(msgItem);
            // The input is cleared only after the entry has been added, so the sent text is not
            // lost when the add fails.
            InputChatText.Text = "";
        }
        /// <summary>
        /// 添加大模型回答
        /// 大模型的回答可能包含多种格式，比如文本、html、等 ，但只打印文本
        /// </summary>
        /// <param name="chatMsg"></param>
        public void AddAssistantMessage(ChatMessage chatMsg)
        {
            // Never reassigned, so image entries are created with empty text.
            var text = "";
            try
            {
                // Answers that arrive after loading has ended, for example after the stop button,
                // are discarded here.
                if (!_isReceiving)
                {
                    return;
                }
                // Runs synchronously on the UI thread. The nested Invoke calls made inside
                // therefore run directly, and the list is in its final state when this method
                // returns.
                Dispatcher.Invoke(() =>
                {

                    //移除system消息
                    ClearLastUserChatMessage();
                    //移除上一个assistant消息，保证最新的消息是最后一条
                    if (_chatMessages.Count > 0)
                    {
                        var lastItem = _chatMessages.Last();
                        // A trailing entry of the same role is replaced, not kept. The streamed
                        // assistant entry built by UpdateMessage is thus swapped for the complete
                        // message, so the answer appears only once.
                        if (lastItem.Role == chatMsg.Role)
                        {
                            _chatMessages.Remove(lastItem);
                        }
                    }

                    // Only these three message types add an entry. For any other type the removals
                    // above still take effect, and nothing is added.
                    switch (chatMsg.MsgType)
                    {

                        case MsgType.AssisText:
                            {
                                // Idx is read after the removals, so the new entry's Idx is its
                                // position at the end of the list.
                                var msgItem = new MessageListItemViewModel() { Idx = _chatMessages.Count, Role = chatMsg.Role, MsgType = chatMsg.MsgType };
                                var chatItem = new ChatMessageViewModel()
                                {
                                    ChatText = chatMsg.Content,
                                    ThinkingText = chatMsg.ThinkingContent,
                                    Intact = true, // 标记为完整的消息，不再支持文本流式输出
                                    MessageListItemViewModel = msgItem
                                };
                                msgItem.RoleChatData = chatItem;

                                AddChatItem(msgItem);
                            }
                            break;
                        case MsgType.AssisTextAndImages:
                            {
                                // The image list is attached only when it is non-empty; otherwise
                                // the view model keeps its default ImageList.
                                var msgItem = new MessageListItemViewModel() { Idx = _chatMessages.Count, Role = chatMsg.Role, MsgType = chatMsg.MsgType, RoleChatData = new ChatMessageViewModel() { ChatText = text, Intact = true } };
                                if (chatMsg.ImagePathList != null && chatMsg.ImagePathList.Count > 0)
                                {
                                    msgItem.RoleChatData.ImageList = chatMsg.ImagePathList;
                                }
                                // AddImageMessage only appends. It does not set HasChatingContent,
                                // scroll, or cap the Markdown height the way AddChatItem does.
                                AddImageMessage(msgItem);
                            }
                            break;
                        case MsgType.AssisWebView:
                            {
                                ChatMessageViewModel chatItem = null;
                                // A URL takes precedence; the Html text is used only when Url is
                                // null or empty.
                                if (!string.IsNullOrEmpty(chatMsg.Url))
                                {
                                    chatItem = new ChatMessageViewModel()
                                    {
                                        ChatText = chatMsg.Content,
                                        UrlContent = chatMsg.Url,
                                        Intact = true
                                    };
                                }
                                else
                                {
                                    chatItem = new ChatMessageViewModel()
                                    {
                                        ChatText = chatMsg.Content,
                                        HtmlContent = chatMsg.Html,
                                        Intact = true
                                    };
                                }


                                // This view model is created without the back-link to its
                                // MessageListItemViewModel, unlike the text entries.
                                var msgItem = new MessageListItemViewModel() { Idx = _chatMessages.Count, Role = chatMsg.Role, MsgType = chatMsg.MsgType, RoleChatData = chatItem };
                                // Like AddImageMessage, this appends without scrolling or updating
                                // the chat status.
                                AddWebMessage(msgItem);
                            }
                            break;
                    }
                });

            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// The common add path for user, system and streamed entries. A null item is ignored.
        /// </summary>
        private void AddChatItem(MessageListItemViewModel e)
        {
            if (e == null)
            {
                return;
            }
            //无论当前在哪个线程，都转到UI线程
            if (!this.Dispatcher.CheckAccess())
            {
                // Re-enters on the UI thread and waits, so the steps below always run on the
                // dispatcher thread.
                this.Dispatcher.Invoke(new Action<MessageListItemViewModel>(this.AddChatItem), new object[] { e });
                return;
            }
            // The order matters. The item is added first, so ScrollToBottom sees the new count,
            // and the web-control visibility pass below can reach any container that already
            // exists.
            _chatMessages.Add(e);
            _chatStatus.HasChatingContent = true;

            // Scrolls only while isAtBottom is true.
            ScrollToBottom(ChatMessageListBox);

            // Re-applies the pop-up rule to every generated item, so web controls stay collapsed
            // while a suggestion box is open.
            CommandBox_Visibility();
            // Queued at Loaded priority because the new item's container and Markdown viewer exist
            // only after layout; the height cap then reaches them as well.
            Dispatcher.BeginInvoke(new Action(BindMarkdownScrollViewerMaxHeight), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Appends on the UI thread. The method is async void but awaits nothing, so it completes
        /// synchronously.
        /// </summary>
        private async void AddImageMessage(MessageListItemViewModel item)
        {
            if (item == null)
            {
                return;
            }
            if (Dispatcher.CheckAccess())
            {
                _chatMessages.Add(item);
            }
            else
            {
                Dispatcher.Invoke(new Action<MessageListItemViewModel>(p => _chatMessages.Add(p)), item);
            }
        }

        /// <summary>
        /// Same add-only path as AddImageMessage, used for web view entries.
        /// </summary>
        private async void AddWebMessage(MessageListItemViewModel item)
        {
            if (item == null)
            {
                return;
            }
            if (Dispatcher.CheckAccess())
            {
                _chatMessages.Add(item);
            }
            else
            {
                Dispatcher.Invoke(new Action<MessageListItemViewModel>(p => _chatMessages.Add(p)), item);
            }
        }

        /// <summary>
        /// Web controls are shown only when neither CommandBox nor KHubBox is visible; if either
        /// box is open they are collapsed. Any exception, for example during layout, is swallowed.
        /// </summary>
        private void CommandBox_Visibility()
        {
            try
            {
                var showWebViews = true;

                if (this.CommandBox != null && this.CommandBox.Visibility == Visibility.Visible)
                {
                    showWebViews = false;
                } else if (this.KHubBox != null && this.KHubBox.Visibility == Visibility.Visible)
                {
                    showWebViews = false;

                }

                SwitchChatWebViewsVisibility(showWebViews);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing on an empty list. Items whose containers are not generated (virtualized)
        /// are skipped, so they keep whatever visibility their template gives them when they are
        /// created later.
        /// </summary>
        private void SwitchChatWebViewsVisibility(bool isWeb)
        {
            if (ChatMessageListBox == null || ChatMessageListBox.Items == null || ChatMessageListBox.Items.Count <= 0)
            {
                return;
            }

            Visibility targetVisibility = isWeb ? Visibility.Visible : Visibility.Collapsed;
            for (int i = 0; i < ChatMessageListBox.Items.Count; i++)
            {
                ListBoxItem listBoxItem = ChatMessageListBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (listBoxItem == null)
                {
                    continue;
                }

                // Only the first CustomWebControl in each item's visual tree is switched.
                CustomWebControl webControl = Utils.FindVisualChild<CustomWebControl>(listBoxItem);
                if (webControl == null)
                {
                    continue;
                }

                webControl.Visibility = targetVisibility;
            }
        }

       
        /// <summary>
        /// Adds a status or error line, replacing any system entry that is currently last. The
        /// method is async void, but all of its work is a synchronous Invoke.
        /// </summary>
        public async void AddSystemMessage<T>(MsgType msgType, T itemData)
        {
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    //移除上一个system消息，保证最新的消息是最后一条
                    if (_chatMessages.Count > 0)
                    {
                        var tempItem = _chatMessages.Last();
                        // Unlike ClearLastUserChatMessage, this removes a trailing System entry of
                        // any type, SysError and Thinking included.
                        if (tempItem.Role == RoleType.System)
                        {
                            _chatMessages.Remove(tempItem);
                        }
                    }

                    // Idx is taken after the removal so that it matches the entry's final
                    // position.
                    var item = new MessageListItemViewModel() { Idx = _chatMessages.Count, Role = RoleType.System, MsgType = msgType, RoleChatData = new ChatMessageViewModel() { ChatText = "", Intact = true } };
                    switch (msgType)
                    {
                        // Every type except SysError gets plain text. A null itemData throws here,
                        // the catch swallows the exception, and nothing is added, although the
                        // previous system line has already been removed.
                        default:
                            item.RoleChatData.ChatText = itemData.ToString();
                            break;
                        case MsgType.SysError:
                            // Error lines are drawn in red; the text itself is handled as in the
                            // default case.
                            item.RoleChatData.ChatForeground = new SolidColorBrush(Colors.Red);
                            item.RoleChatData.ChatText = itemData.ToString();
                            break;
                          
                    }

                    // Already on the UI thread, so AddChatItem adds directly without another
                    // Invoke.
                    AddChatItem(item);
                }
                catch (Exception ex)
                {

                    
                }


            });
        }

        private void FocusChatTextBox()
        {
            try
            {
                InputChatText.Focus();
                // Puts the caret after the last character, so text placed by a template or example
                // can be continued at once.
                InputChatText.CaretIndex = InputChatText.Text.Length;
            }
            catch (Exception ex)
            {
                
            }
        }

        private void InputChatText_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Sends on key release unless the only modifier held is Shift. With no modifier, or
            // with Ctrl+Shift, SendChatBtn_Click is called with null args, which raises the
            // button's Click.
            if (e.Key == Key.Return && !(Keyboard.Modifiers == ModifierKeys.Shift))
            {
                SendChatBtn_Click(SendChatBtn, null);
            }
        }

        private void InputChatText_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                // Ctrl+Enter is marked handled on key down, so the text box never receives the
                // Return, and the Click is raised right away.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    e.Handled = true;
                    if (this.SendChatBtn != null)
                    {
                        this.SendChatBtn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    }
                }
            }
            //如果是命令提示，则件tab键改成输入命令
            else if (e.Key == Key.Tab)
            {
                // Tab is taken over only while the template box is open; otherwise it keeps its
                // normal focus behaviour.
                if (CommandBox != null && CommandBox.Visibility == Visibility.Visible)
                {
                    e.Handled = true;
                    //默认选中第一个
                    autoCompleteListBox.SelectedIndex = 0;
                    // The cast expects SelectedValue to be the PromptTemp itself. If it is not,
                    // prompt is null and ExecActorText only closes the box.
                    string prompt = (autoCompleteListBox?.SelectedValue as PromptTemp)?.Prompt;
                    ExecActorText(prompt);

                }
            }


        }

        /// <summary>
        /// Replaces the whole input with the template prompt. Any other text typed before the "/"
        /// is overwritten.
        /// </summary>
        private void ExecActorText(string prompt)
        {
            if (!string.IsNullOrEmpty(prompt))
            {

                InputChatText.Text = prompt;
                FocusChatTextBox();
            }

            // The box closes even when prompt is empty, and the input is then left unchanged.
            CommandBox.Visibility = Visibility.Collapsed;
            // Called after collapsing the box so that web controls become visible again.
            CommandBox_Visibility();
        }

        private void CommandBoxClose_Click(object sender, RoutedEventArgs e)
        {
            CommandBox.Visibility = Visibility.Collapsed;
            // Re-shows the web controls once the box is closed.
            CommandBox_Visibility();
        }

        private void AutoCompleteListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Maps the clicked element to its ListBoxItem; clicks on empty space or the scrollbar
            // give null and are ignored.
            var listBoxItem = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (listBoxItem != null)
            {
                string prompt = (listBoxItem?.Content as PromptTemp)?.Prompt;
                ExecActorText(prompt);

            }
        }

        /// <summary>
        /// Only stores or clears the property; the visible tag is updated separately by
        /// SetAddonStatus.
        /// </summary>
        public void SetAddonInfo(bool isSave, AddonInfo fileInfo)
        {
            if (isSave)
            {
                this.AddonInfo = fileInfo;
            }
            else
            {
                this.AddonInfo = null;
            }

        }

        /// <summary>
        /// Fills _addonInfo and shows or hides AddonInfoTag on the UI thread.
        /// </summary>
        public void SetAddonStatus(bool show, AddonInfo addon)
        {
           
            try
            {
                Visibility visibility;
                if (show)
                {
                    visibility = Visibility.Visible;
                }
                else
                {
                    visibility=Visibility.Collapsed;
                    // When hiding, the addon is replaced by an empty one, so the bound name and
                    // info are blanked. This also allows a null addon, as AddonCloseBtn_Click
                    // passes.
                    addon = new AddonInfo() { Name = "", FilePath = "", ShortName = "", Info = "", AddonType = "", Id = "" };
                }
                this.Dispatcher.Invoke(() => {
                    try
                    {
                        _addonInfo.FileName = addon.ShortName;
                        _addonInfo.FileInfo = addon.Info;
                        if (!string.IsNullOrEmpty(addon.FilePath))
                        {
                            // FileImg is written only when GetBitmap returns an image, so hiding,
                            // or a path without an image, leaves the previous image in _addonInfo.
                            var img = Utils.GetBitmap(addon.FilePath);
                            if (img != null)
                            {
                                _addonInfo.FileImg = img;
                            }


                        }
                        AddonInfoTag.Visibility = visibility;
                    }
                    catch (Exception)
                    {
                    }

                });


            }
            catch (Exception ex)
            {

            }

        }



        /// <summary>
        /// Besides locking the input, this opens and closes the _isReceiving window, so streamed
        /// updates count only between SetLoadingStatus(true) and SetLoadingStatus(false).
        /// </summary>
        public void SetLoadingStatus(bool isLoading)
        {
            //会话开始前，禁用chat输入框，会话结束时恢复
            this.Dispatcher.Invoke(() =>
            {
                try {
                    // The loading panel is shown exactly while the input is read-only and
                    // disabled.
                    UserInputAreaLoadingPanel.Visibility = !isLoading ? Visibility.Collapsed : Visibility.Visible;
                    InputChatText.IsReadOnly = isLoading;
                    InputChatText.IsEnabled = !isLoading;
                    _isReceiving = isLoading;
                }
                catch(Exception ex)
                {

                }
                

            });

        }

        private void btnChatStop_Click(object sender, RoutedEventArgs e)
        {
            // The view model is taken from the nearest Grid ancestor of the clicked button, which
            // is expected to be bound to the entry's ChatMessageViewModel.
            var grid= Utils.FindParentElement<Grid>((Button)sender);
            if(grid.DataContext is ChatMessageViewModel chatItem)
            {
                chatItem.Intact=false;
            }
            FocusChatTextBox();
            // Clears _isReceiving, so chunks still arriving for this answer are dropped.
            SetLoadingStatus(false);
            
        }

        /// <summary>
        /// Resends an earlier question: its text goes back into the input, it and every later entry
        /// are removed, loading is stopped, and the send is raised again.
        /// </summary>
        private void btnChatReconfirm_Click(object sender, RoutedEventArgs e)
        {
            var grid = Utils.FindParentElement<Grid>((Button)sender);
            if (grid.DataContext is ChatMessageViewModel chatItem)
            {
                InputChatText.Text = chatItem.ChatText;
                chatItem.Intact=false;
                int start = chatItem.MessageListItemViewModel.Idx;
                // With five entries and a question at Idx 2, count is 3, so the entries at
                // positions 2, 3 and 4 are removed.
                int count = _chatMessages.Count - start;
                MessageListItemViewModel.RemoveRange(_chatMessages, start, count);
                if (_chatMessages.Count == 0)
                {
                    // An emptied list lets the example panel show again through HasChatingContent.
                    _chatStatus.HasChatingContent = false;
                }
            }

            // Called before sending so that the input is enabled and _isReceiving is cleared
            // before the new request starts.
            btnChatStop_Click(sender, e);

            SendChatBtn_Click(SendChatBtn, null);


        }

        private void SendChatBtn_Click(object sender, RoutedEventArgs e)
        {
            // The task panes send from their SendChatBtn.Click handlers. A direct call (e is null)
            // raises the button's Click for them; a real click already reached them.
            if (e == null)
            {
                // SendChatBtn is given as the source, so the outside handlers see the same sender
                // they would get from a real click.
                SendChatBtn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, SendChatBtn));
            }
        }




        /// <summary>
        /// Switches the send button between a red stop icon and the normal blue send icon. A
        /// geometry resource that cannot be found leaves the current icon unchanged.
        /// </summary>
        public void SetSendButtonGeneratingMode(bool isGenerating)
        {
            
            try
            {
                this.Dispatcher.Invoke(() =>
                {

                    if (SendChatBtn == null)
                    {
                        return;
                    }

                    if (isGenerating)
                    {
                        Geometry geometry = TryFindResource("StopGeometry") as Geometry;
                        if (geometry != null)
                        {
                            HandyControl.Controls.IconElement.SetGeometry(SendChatBtn, geometry);
                        }

                        SendChatBtn.Foreground = new SolidColorBrush(Color.FromRgb(229, 62, 62));
                        // While generating, the button is forced enabled so it can act as a stop
                        // button.
                        SendChatBtn.IsEnabled = true;
                        SendChatBtn.Cursor = Cursors.Hand;
                        SendChatBtn.ToolTip = "停止回复";
                    }
                    else
                    {
                        Geometry geometry = TryFindResource("SendGeometry") as Geometry;
                        if (geometry != null)
                        {
                            HandyControl.Controls.IconElement.SetGeometry(SendChatBtn, geometry);
                        }
                        SendChatBtn.Foreground = new SolidColorBrush(Color.FromRgb(38, 78, 225));
                        SendChatBtn.Cursor = Cursors.Hand;
                        SendChatBtn.ToolTip = null;
                        // Clearing the local value drops the forced IsEnabled, so the value from
                        // the style or bindings applies again.
                        SendChatBtn.SetValue(UIElement.IsEnabledProperty, DependencyProperty.UnsetValue);
                    }
                    
                });
            }
            catch (Exception ex)
            {
                
            }
        }
        /// <summary>
        /// 移除聊天记录中的最后一条用户消息
        /// 使用场景：当用户发送消息后，视图调用者调用插件绘制方法进行修改会产生我异常情况，此时需要移除该用户消息
        /// </summary>
        public void RemoveLastUserMessage()
        {
            //无论当前在哪个线程，都转到UI线程
            if (!this.Dispatcher.CheckAccess())
            {
                // Runs the removal on the UI thread and waits for it.
                this.Dispatcher.Invoke(new System.Action(this.RemoveLastUserMessage));
                return;
            }

            try
            {
                // Scans from the end and removes only the newest User entry; entries after it stay
                // in the list.
                for (int i = _chatMessages.Count - 1; i >= 0; i--)
                {
                    if (_chatMessages[i].Role == RoleType.User)
                    {
                        _chatMessages.RemoveAt(i);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {

                
            }
        }

        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless a handler is attached. The copy must succeed before the event
            // is raised; otherwise a message box is shown instead.
            if (OnExportBtnClick != null)
            {
                if (CopyTaskContent(sender))
                {
                    OnExportBtnClick(this, EventArgs.Empty);
                    return;
                }
                System.Windows.Forms.MessageBox.Show("程序异常");
            }
        }
        
        
        /// <summary>
        /// Saves a JPEG preview of the entry's web control and returns its path, or an empty string
        /// when the button, list item or web control is missing or the capture throws.
        /// </summary>
        private async Task<string> CaptureTaskContent(object sender)
        {
            string ret = "";
            try
            {

                var button = sender as Button;

                //从Button 找到它的父元素中的CustomWebControl
                if (!(button.DataContext is ChatMessageViewModel))
                {
                    return ret;
                }
                var parentElement = Utils.FindParentElement<ListBoxItem>(button);
                if (parentElement == null)
                {
                    return ret;
                }

                var webControl = Utils.FindVisualChild<CustomWebControl>(parentElement);
                if (webControl == null)
                {
                    return ret;
                }

                // The path comes from CustomWebControl.CapturePreviewToJpegFileAsync and is passed
                // through unchanged.
                ret = await webControl.CapturePreviewToJpegFileAsync();
            }
            catch (Exception)
            {

            }

            return ret;

        }

        /// <summary>
        /// Writes the entry's first Image to a temp file and returns its path. An empty string
        /// means no image was found or a step threw, for example when Source is not a BitmapSource.
        /// </summary>
        private string GetImageContent(object sender)
        {
            string ret = "";
            try
            {
                var button = sender as Button;

                //从Button 找到它的父元素中的Image
                if (!(button.DataContext is ChatMessageViewModel))
                {
                    return ret;
                }
                var parentElement = Utils.FindParentElement<ListBoxItem>(button);
                if (parentElement == null)
                {
                    return ret;
                }

                var image = Utils.FindVisualChild<System.Windows.Controls.Image>(parentElement);
                if (image == null)
                {
                    return ret;
                }

                var source = (BitmapSource)image.Source;
                using (var stream = new MemoryStream())
                {
                    // The WPF bitmap is encoded as BMP into memory so that System.Drawing can load
                    // it from the stream.
                    var encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(source));
                    encoder.Save(stream);
                    // The bitmap reads from the stream, so it is saved before the stream closes.
                    using (var bitmap = new System.Drawing.Bitmap(stream))
                    {
                        // The name is built from the current time down to ten-thousandths of a
                        // second, for example "202401011230001234.jpg", in the user's temp folder.
                        ret = Path.Combine(Path.GetTempPath(), DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".jpg");
                        bitmap.Save(ret);
                    }
                }
            }
            catch (Exception)
            {

            }

            return ret;
        }

        /// <summary>
        /// Copies an entry's text to the clipboard and returns true when a copy was made. It
        /// returns false when the button has no ChatMessageViewModel, the text is empty, or no
        /// Markdown viewer is found.
        /// </summary>
        private bool CopyTaskContent(object sender)
        {
            bool ret = false;
            try
            {
                var button = sender as Button;

                //从Button 找到它的父元素中的MarkdownScrollViewer
                var item = button.DataContext as ChatMessageViewModel;
                if (item == null)
                {
                    return ret;
                }
                if (string.IsNullOrEmpty(item.ChatText))
                {
                    return ret;
                }

                
                var parentElement = Utils.FindParentElement<ListBoxItem>(button);
                if (parentElement == null)
                {
                    return ret;
                }

                var markdownViewer = Utils.FindVisualChild<MdXaml.MarkdownScrollViewer>(parentElement);
                if (markdownViewer == null)
                {
                    return ret;
                }

                // Clearing first means that if the simulated keystrokes copy nothing, the
                // clipboard is left empty rather than holding older content.
                Clipboard.Clear();
                //如果是显示web
                if (markdownViewer.Visibility == Visibility.Visible)
                {
                    //调用MdXaml.MarkdownScrollViewer的copy事件
                    markdownViewer.Focus();
                    // Focus plus simulated Ctrl+A and Ctrl+C copy the rendered content as the
                    // viewer shows it, not the raw ChatText.
                    System.Windows.Forms.SendKeys.SendWait("^a");
                    System.Windows.Forms.SendKeys.SendWait("^c");
                    System.Threading.Thread.Sleep(100); // 等待剪贴板刷新
                }
                else
                {
                    // With the viewer hidden, the raw ChatText is copied.
                    Clipboard.SetText(item.ChatText);
                }

                ret = true;


            }
            catch (Exception e)
            {

            }

            return ret;
       
        }

        private void CopyChatItem(object sender, RoutedEventArgs e)
        {
            try
            {

                
                // The confirmation appears only when the copy succeeded; failures are silent.
                if (CopyTaskContent(sender))
                {

                    MessageBox.Show("已复制到切剪板，可粘贴使用");

                }
            }
            catch (Exception obj)
            {

                
            }

        }

        private void ChatInputTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                // The input is lowercased before matching, and the names are lowercased where they
                // are compared with it.
                string input = InputChatText.Text.ToLower();
                if (!string.IsNullOrEmpty(input))
                {
                    //匹配字母和汉子
                    var regx = "^\\/([\\u4e00-\\u9fa5a-zA-Z]*)$";
                    //匹配 /后的词
                    var match = Regex.Match(input, regx);
                    if (match.Success)
                    {
                        string word = match.Groups[1].Value;

                        // AutoCompleteCommands falls back to every template when none matches, so
                        // the list is empty only when _cmds itself is empty.
                        var acts = AutoCompleteCommands(word);

                        if (acts == null || acts.Count <= 0)
                        {
                            CommandBox.Visibility = Visibility.Collapsed;
                            CommandBox_Visibility();
                        }
                        //正则匹配输入框文字
                        // 如果输入cmd完整，则跳过
                        else if (acts.Count == 1 && input.EndsWith(acts[0].Actor.ToLower()))
                        {
                            CommandBox.Visibility = Visibility.Collapsed;
                            CommandBox_Visibility();
                        }
                        else if (acts.Any())
                        {
                            // Tag keeps the matched text, for example "/tr".
                            autoCompleteListBox.Tag = match.Value;
                            autoCompleteListBox.ItemsSource = acts;
                            CommandBox.Visibility = Visibility.Visible;
                            CommandBox_Visibility();
                        }
                        else
                        {

                            CommandBox.Visibility = Visibility.Collapsed;
                            CommandBox_Visibility();
                        }
                    }
                    // Not anchored: the first "@" anywhere in the input is used. In "ask @doc" the
                    // word is "doc" and the matched text is "@doc"; a bare "@" gives an empty word
                    // and lists every project.
                    var kHubPattern = "@([\\u4e00-\\u9fa5a-zA-Z]*)";
                    var kHubMatch = Regex.Match(input, kHubPattern);
                    if (kHubMatch.Success)
                    {
                        string word = kHubMatch.Groups[1].Value;
                        var KHCmds = AutoCompleteKHubs(word);
                        if (KHCmds == null || KHCmds.Count <= 0)
                        {
                            KHubBox.Visibility = Visibility.Collapsed;
                            CommandBox_Visibility();
                        }
                        //正则匹配输入框文字
                        // 如果输入cmd完整，则跳过
                        else if (KHCmds.Count == 1 && input.EndsWith(KHCmds[0].ProjectName.ToLower()))
                        {
                            KHubBox.Visibility = Visibility.Collapsed;
                            CommandBox_Visibility();
                        }
                        else if (KHCmds.Any())
                        {
                            KHubBoxListBox.Tag = kHubMatch.Value;
                            // KHubBoxListBox.Tag receives the matched text; the project click
                            // handler uses its length to cut the token off the input.
                            KHubBoxListBox.ItemsSource = KHCmds;
                            KHubBox.Visibility = Visibility.Visible;
                            CommandBox_Visibility();
                        }
                        else
                        {

                            KHubBox.Visibility = Visibility.Collapsed;
                            CommandBox_Visibility();
                        }
                    }
                }
                else
                {
                    // Empty input closes both boxes and restores the web controls.
                    CommandBox.Visibility = Visibility.Collapsed;
                    KHubBox.Visibility = Visibility.Collapsed;
                    CommandBox_Visibility();
                }


            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
                // Any exception in matching closes both boxes instead of leaving them half
                // updated.
                CommandBox.Visibility = Visibility.Collapsed;
                KHubBox.Visibility = Visibility.Collapsed;
                CommandBox_Visibility();
            }
        }

        public List<PromptTemp> AutoCompleteCommands(string input)
        {
            List<PromptTemp> ret = new List<PromptTemp>();

            // Containment test on lowercased Actor names, so "tr" matches "Translate". An empty
            // input matches every template.
            ret = this._cmds.Where(p => (p.Actor.ToLower().Contains(input))).ToList();
            if (ret.Count > 0)
            {
                return ret;
            }
            // When nothing matches, the full list is returned rather than an empty one.
            return _cmds;
            
        }

        public List<ApplicationData> AutoCompleteKHubs(string input)
        {
            List<ApplicationData> ret = new List<ApplicationData>();

            // Same containment test as AutoCompleteCommands, on ProjectName, with the same fall
            // back to the full list.
            ret = this._kHubs.Where(p => (p.ProjectName.ToLower().Contains(input))).ToList();
            if (ret.Count > 0)
            {
                return ret;
            }
            return _kHubs;

        }

        private void AddonCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the stored addon and blanks and hides the tag; SetAddonStatus accepts
                // null when hiding.
                this.SetAddonInfo(false, null);
                this.SetAddonStatus(false, null);
            }
            catch (Exception ex)
            {

                
            }
          
        }

        private void RegenerateBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works from the most recent User entry even if later system or assistant entries
                // exist.
                var lastUserItem = _chatMessages.LastOrDefault( p => p.Role == RoleType.User);
                if (lastUserItem != null)
                {
                    InputChatText.Text = lastUserItem.RoleChatData.ChatText;
                    int start = lastUserItem.Idx;
                    // For entries [User 0, Assistant 1, User 2, Assistant 3], start is 2 and count
                    // is 2, so the last question and its answer are removed before the question is
                    // put back and sent again.
                    int count = _chatMessages.Count - start;
                    MessageListItemViewModel.RemoveRange(_chatMessages, start, count);
                    FocusChatTextBox();
                    SendChatBtn_Click(SendChatBtn, null);
                }
            }
            catch (Exception ex)
            {

            }
        }

        #region ScrollViewer

        /// <summary>
        /// 查找可视化树中的ScrollViewer
        /// 注意，此函数将查找任意一个匹配的，如果是查找ScrollViewView，请使用t != depObj 作为判断条件
        /// </summary>
        /// <param name="depObj"></param>
        /// <returns></returns>
        private ScrollViewer GetScrollViewer(DependencyObject depObj)
        {
            // Depth-first search that also checks the node itself, so a ScrollViewer passed in is
            // returned as is. For the ListBox this finds the first ScrollViewer in its template.
            if (depObj is ScrollViewer scrollViewer)
                return scrollViewer;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var t = GetScrollViewer(VisualTreeHelper.GetChild(depObj, i));
                if (t != null)
                    return t;
            }

            return null;
        }

        /// <summary>
        /// 处理鼠标滚动事件的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Gives wheel input to the nearest scrollable area under the pointer first, and to the
            // chat list second. Inner content such as a Markdown viewer therefore scrolls until
            // its end before the list moves.
            try
            {
                DependencyObject sourceElement = sender as DependencyObject;
                if (sourceElement == null)
                {
                    return;
                }
                var listbox = Utils.FindParentElement<ListBox>( sourceElement);
                if (listbox == null)
                {
                    return;
                }

                // May return null when no ScrollViewer lies between the sender and the ListBox;
                // TryScrollWithLatestData then returns false.
                var myScrollViewer = GetTargetScrollViewer(sourceElement, listbox);
                var listboxScrollViewer = GetScrollViewer(listbox);

                if (TryScrollWithLatestData(myScrollViewer, e.Delta))
                {
                    // Marked handled so the default wheel handling does not scroll a second time.
                    e.Handled = true;
                    return;
                }

                if (TryScrollWithLatestData(listboxScrollViewer, e.Delta))
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        private ScrollViewer GetTargetScrollViewer(DependencyObject sourceObj, DependencyObject boundary)
        {
            // Walks up the visual parents starting at the sender itself and stops before the
            // boundary, so the ListBox's own ScrollViewer is never returned here.
            for (DependencyObject current = sourceObj; current != null && current != boundary; current = VisualTreeHelper.GetParent(current))
            {
                if (current is ScrollViewer scrollViewer)
                {
                    return scrollViewer;
                }
            }

            return null;
        }

        /// <summary>
        /// 滚动视图
        /// </summary>
        /// <param name="scrollViewer"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        private bool TryScrollWithLatestData(ScrollViewer scrollViewer, int delta)
        {
            if (scrollViewer == null)
            {
                return false;
            }

            // A viewer with at most one pixel of scroll range counts as not scrollable, and the
            // wheel passes on to the outer list.
            if (scrollViewer.ScrollableHeight <= 1.0)
            {
                return false;
            }

            // A positive delta scrolls up by one line per event, whatever its size. At the top it
            // returns false so the outer list can scroll.
            if (delta > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    scrollViewer.LineUp();
                    return true;
                }

                return false;
            }

            if (delta < 0)
            {
                // The 0.5 margin treats an offset within half a pixel of the end as bottom, so the
                // wheel then goes to the outer list.
                if (scrollViewer.VerticalOffset < scrollViewer.ScrollableHeight - 0.5)
                {
                    scrollViewer.LineDown();
                    return true;
                }

                return false;
            }

            // A zero delta scrolls nothing.
            return false;
        }

        /// <summary>
        /// Async void without an await, so it runs synchronously. It scrolls only when the user was
        /// already at the bottom and the list has items.
        /// </summary>
        private async void ScrollToBottom(ListBox listBox)
        {
            if (!isAtBottom)
            {
                return;
            }

            if (listBox == null || listBox.Items == null || listBox.Items.Count <= 0)
            {
                return;
            }

            var scrollViewer = GetScrollViewer(listBox);
            scrollViewer?.ScrollToBottom();
        }

        private void ChatMessageListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                var scrollViewer = GetScrollViewer(ChatMessageListBox);
                if (scrollViewer == null)
                {
                    return;
                }

                // A four-pixel tolerance counts as the bottom. With ScrollableHeight 500, an
                // offset of 497 sets true and 490 sets false.
                isAtBottom = scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight - 4;
            }
            catch
            {
            }
        }
        #endregion

        private void AddonSelectBtn_Click(object sender, RoutedEventArgs e)
        {
        }
        #region 
        /// <summary>
        /// Set on the first BindProjectRelatedEvents call so that its handlers are attached once.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Must be called after construction. The bindings come before the examples so that the
        /// list and chat status are bound before HasChatingContent is set. The result is always
        /// true.
        /// </summary>
        public  async Task<bool> Init()
        {
         
            InitChatBindings();
            this.MainGrid.DataContext = _pageInfo;
            this.ChatingAreaGrid.DataContext = _chatStatus;
            await ShowExamples();
            return true;
        }

        private  async Task ShowExamples()
        {
            try
            {
                // Invoke builds the example buttons synchronously on the UI thread; the task has
                // nothing to await.
                Dispatcher.Invoke(UpdateExampleButtons);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 清空会话按钮
        /// </summary>
        private void DelChatBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks first, and clears only on Yes. The examples are not rebuilt here, unlike
                // newChatBtn_Click.
                var result = MessageBox.Show("是否清除所有命令记录?", "清空会话", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {  
                    // 清楚数据
                    _chatMessages.Clear();
                    _chatStatus.HasChatingContent = false;
                    // Reset so that the next entry scrolls into view again.
                    isAtBottom = true;                    
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        private void newChatBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears without asking, then rebuilds the examples and returns focus to the
                // input.
                _chatMessages.Clear();
                _chatStatus.HasChatingContent = false;
                isAtBottom = true;
                // The returned task is discarded; ShowExamples finishes its work synchronously
                // anyway.
                _ = ShowExamples();
                FocusChatTextBox();                
            }
            catch
            {
                
            }
        }

        #region MyRegion

        

        private void BindProjectRelatedEvents()
        {
            if (this._isInitialized)
            {
                return;
            }

            this._isInitialized = true;
            try
            {
                // The height cap is applied once on load and again whenever the list finishes
                // generating containers.
                this.Loaded += OnUserControlLoaded;
                if (this.ChatMessageListBox != null)
                {
                    this.ChatMessageListBox.ItemContainerGenerator.StatusChanged += OnListBoxItemContainerGeneratorStatusChanged;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 设置了最大高度为窗口高度的50%
        /// </summary>
        /// <returns></returns>
        private double GetWindowBasedMaxHeight()
        {
            // Starts from 800 and takes the window height only when the window is loaded and
            // taller than one pixel.
            double windowHeight = 800;

            try
            {
                var window = Window.GetWindow(this);
                if (window != null && window.IsLoaded && window.ActualHeight > 1)
                {
                    windowHeight = window.ActualHeight;
                }
            }
            catch
            {
            }

            if (double.IsNaN(windowHeight) || windowHeight <= 0)
            {
                windowHeight = SystemParameters.WorkArea.Height;
            }

            if (double.IsNaN(windowHeight) || windowHeight <= 0)
            {
                windowHeight = SystemParameters.PrimaryScreenHeight;
            }

            if (double.IsNaN(windowHeight) || windowHeight <= 0)
            {
                windowHeight = 800;
            }

            // Half the height, but never below 200. A 900-pixel window gives 450, a 300-pixel
            // window gives 200, and a window that is not loaded gives 400.
            return Math.Max(200, windowHeight * 0.5);
        }

        /// <summary>
        /// 对所有MarkdownScrollViewer设置MaxHeight为窗口高度的50%
        /// </summary>
        private void BindMarkdownScrollViewerMaxHeight()
        {
            try
            {
                var maxHeight = GetWindowBasedMaxHeight();
                // Walks the whole control, so every Markdown viewer, including those of older
                // entries, gets the same cap.
                ApplyMarkdownScrollViewerMaxHeightRecursive(this, maxHeight);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 递归查找所有MarkdownScrollViewer并设置MaxHeight
        /// </summary>
        private static void ApplyMarkdownScrollViewerMaxHeightRecursive(DependencyObject parent, double maxHeight)
        {
            if (parent == null)
            {
                return;
            }

            // Recursion continues below a viewer as well, so nested viewers are capped too.
            if (parent is MdXaml.MarkdownScrollViewer markdownScrollViewer)
            {
                markdownScrollViewer.MaxHeight = maxHeight;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                ApplyMarkdownScrollViewerMaxHeightRecursive(VisualTreeHelper.GetChild(parent, i), maxHeight);
            }
        }

        private void OnUserControlLoaded(object sender, RoutedEventArgs e)
        {
            // The window height is known only once the control is loaded.
            BindMarkdownScrollViewerMaxHeight();
        }

        private void OnListBoxItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // Containers for newly shown or virtualized items exist only at ContainersGenerated,
            // so the cap is applied again at that point.
            if (ChatMessageListBox.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                BindMarkdownScrollViewerMaxHeight();
            }
        }

        #endregion

        /// <summary>
        /// 更新示例按钮
        /// </summary>
        private void UpdateExampleButtons()
        {
            try
            {
                // 清空现有示例
                _examples.Clear();
                // 添加新的示例
                this._cmds.Sort(new PromptTempComparer());
                // Takes the first five templates and skips any with an empty Actor, so fewer than
                // five buttons can appear.
                foreach (var cmd in _cmds.Take(5))
                {
                    if (string.IsNullOrEmpty(cmd.Actor))
                    {
                        continue;
                    }
                    // Turns the two characters backslash and "n" stored in a prompt into real line
                    // breaks.
                    var prompt = cmd.Prompt.Replace(@"\n","\n");
                    var example = new ExampleButtonViewModel
                    {
                        Title = cmd.Actor,
                        Description = cmd.Actor,
                        SystemTip = "",
                        ChatText = prompt,
                        AutoSendChat = false
                    };

                    _examples.Add(example);
                    
                }
                // 绑定到ItemsControl
                if (this._examples != null && this._examples.Count >0)
                {
                    // The ItemsSource is set only when at least one example was built. The flag is
                    // cleared only when no chat entries exist, so examples do not cover an ongoing
                    // chat.
                    ExamplePanelControlBox.ItemsSource = _examples;
                    //问答记录为空时才显示示例
                    if (this._chatMessages == null || this._chatMessages.Count <= 0)
                    {
                        _chatStatus.HasChatingContent = false;
                    }
                }
                
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Fills the input from an example. For the examples built in UpdateExampleButtons,
        /// SystemTip is empty and AutoSendChat is false, so a click only places the prompt in the
        /// input and focuses it.
        /// </summary>
        private void Example_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;
            if(border==null)
            {
                return;
            }
            var viewModel = border.DataContext as ExampleButtonViewModel;
            if (viewModel== null)
            {
                return;
            }
            if (string.IsNullOrEmpty(viewModel.ChatText))
            {
                return ;
            }


            if (!string.IsNullOrEmpty(viewModel.SystemTip))
            {
                // When a tip is set, it replaces any trailing system line through
                // AddSystemMessage.
                this.AddSystemMessage<String>(MsgType.SysInfo, viewModel.SystemTip);
            }
            this.InputChatText.Text = viewModel.ChatText;
            FocusChatTextBox();
            if (viewModel.AutoSendChat)
            {
                this.SendChatBtn_Click(this.SendChatBtn, null);
            }

        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hands the help address to Process.Start.
            System.Diagnostics.Process.Start("https://docs.example/contents/22/4158.html");
        }

        private void userInteractionBtn_Click(object sender, RoutedEventArgs e)
        {

            var btn = sender as Button;

            var vm= btn.DataContext ;
            
        }

        /// <summary>
        /// Passes the entry's own ImageList object to the handlers; nothing is raised when the list
        /// is null or empty.
        /// </summary>
        private void ExportImagesBtn_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var chatItem = button.DataContext as ChatMessageViewModel;
            if (chatItem != null)
            {
                var imagePaths = chatItem.ImageList;
                if(imagePaths != null&& imagePaths.Count>0)
                {
                    OnExportImagesBtnClick?.Invoke(this, new ExportImagesEventArgs { ImagePathList= imagePaths });
                }
            }

        }

        private async void SaveImagesBtn_Click(object sender, RoutedEventArgs e)
        {
            // Returns before capturing when no handler is attached, so no temp file is written.
            if (OnExportWebViewBtnClick == null)
            {
                return;
            }
            // The capture writes a JPEG of the entry's web control and yields its path, or an
            // empty string.
            var ret = await CaptureTaskContent(sender);
            if (!string.IsNullOrEmpty(ret))
            {
                var imgArg = new List<string> { ret };
                OnExportWebViewBtnClick?.Invoke(this, new ExportImagesEventArgs { ImagePathList = imgArg });
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("复制到剪切板失败");
            }
          
            
        }

        private void SaveImageBtn_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            if (!(button.DataContext is ChatMessageViewModel item))
            {
                return;
            }

            // Writes the entry's first image to a temp file; an empty result ends the handler
            // without any message.
            string capturedContent = GetImageContent(sender);
            if (string.IsNullOrEmpty(capturedContent))
            {
                return;
            }

            var imageList = new List<string> { capturedContent };
            // The dialog is disposed when the using block ends.
            using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog { Description = "请选择保存文件夹" })
            {
                folderDialog.ShowDialog();
                // A cancelled dialog leaves SelectedPath empty, so nothing is copied. Copy
                // failures are skipped, and then a failure message replaces the success one.
                if (string.IsNullOrEmpty(folderDialog.SelectedPath))
                {
                    return;
                }

                bool copied = true;
                foreach (var sourcePath in imageList)
                {
                    try
                    {
                        var fileName = Path.GetFileName(sourcePath);
                        if (string.IsNullOrEmpty(fileName))
                        {
                            continue;
                        }

                        var destPath = Path.Combine(folderDialog.SelectedPath, fileName);
                        // The file keeps its temp name, and an existing file of the same name in
                        // the chosen folder is overwritten.
                        File.Copy(sourcePath, destPath, true);
                    }
                    catch (Exception)
                    {
                        // 忽略单个文件复制失败，继续处理其他文件
                        copied = false;
                    }
                }

                // One message is shown after all files have been copied.
                MessageBox.Show(copied ? "保存成功" : "保存失败");
            }
        }

        /// <summary>
        /// 更新会话响应
        /// </summary>
        /// <param name="chatText"></param>
        public async void UpdateMessage(string chatText)
        {

            // Appends one streamed chunk on the UI thread. Nothing happens unless _isReceiving is
            // set.
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // StreamingAssistantOffset前，接收的数据为空内容，直接返回
                    if (_isReceiving)
                    {
                        var chatItems = _chatMessages.Where(p => p.Role == RoleType.Assistant);
                        // Appends only when the newest assistant entry is also the last entry in
                        // the list; its Idx must equal Count - 1.
                        if (chatItems != null && chatItems.Count() > 0 && chatItems.Last()?.Idx == _chatMessages.Count - 1)
                        {
                            //修改最后一条消息
                            var lastItem = chatItems.Last();
                            // With "Hel" already shown and chunk "lo", the entry becomes "Hello".
                            lastItem.RoleChatData.ChatText = lastItem.RoleChatData.ChatText +chatText;
                            lastItem.RoleChatData.Intact = true;
                            // Once answer text arrives, an expanded thinking section is collapsed;
                            // empty chunks leave it open.
                            if (!string.IsNullOrEmpty(chatText) && !string.IsNullOrEmpty(lastItem.RoleChatData.ThinkingText))
                            {
                                lastItem.RoleChatData.IsThinkingExpanded = false;
                            }

                            ScrollToBottom(ChatMessageListBox);
                        }
                        else
                        {
                            //新增第一条消息（重新一个ChatItem）
                            var newChatItem = new ChatMessage()
                            {
                                Role = RoleType.Assistant,
                                MsgType = MsgType.AssisText,
                                Content = chatText
                            };
                            // Starts a new assistant entry through AddAssistantMessage. That
                            // method first drops a trailing plain System line, so a status such as
                            // "thinking" is replaced by the answer. It runs inline because this
                            // code is already on the UI thread.
                            AddAssistantMessage(newChatItem);
                            // _isReceiving is already true on this path, since it was checked
                            // above; the assignment leaves it set.
                            _isReceiving = true;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                
            }
        }


        public void UpdateThinkingMessage(string thinkingText)
        {
            // Empty thinking chunks are ignored before any thread switch.
            if (string.IsNullOrEmpty(thinkingText))
            {
                return;
            }
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (_isReceiving)
                    {
                        var chatItems = _chatMessages.Where(p => p.Role == RoleType.Assistant);
                        if (chatItems != null && chatItems.Count() > 0 && chatItems.Last()?.Idx == _chatMessages.Count - 1)
                        {
                            var lastItem = chatItems.Last();
                            // Thinking text is appended, and the section is kept expanded while it
                            // streams.
                            lastItem.RoleChatData.ThinkingText = lastItem.RoleChatData.ThinkingText + thinkingText;
                            lastItem.RoleChatData.IsThinkingExpanded = true;
                            ScrollToBottom(ChatMessageListBox);
                        }
                        else
                        {
                            // The first thinking chunk creates an assistant entry with empty
                            // ChatText. Later UpdateMessage chunks append to this same entry
                            // because it is the last one.
                            var msgItem = new MessageListItemViewModel() { Idx = _chatMessages.Count, Role = RoleType.Assistant, MsgType = MsgType.AssisText };
                            var chatItem = new ChatMessageViewModel()
                            {
                                ChatText = "",
                                ThinkingText = thinkingText,
                                IsThinkingExpanded = true,
                                Intact = true,
                                MessageListItemViewModel = msgItem
                            };
                            msgItem.RoleChatData = chatItem;
                            AddChatItem(msgItem);
                            // _isReceiving was already checked to be true here; the assignment
                            // does not change it.
                            _isReceiving = true;
                        }
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        private void AutoCompleteKHubListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //item项里面的按钮
            try
            {

           
            // Maps the clicked element to its project item; clicks outside an item give null and
            // change nothing.
            var listBoxItem = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (listBoxItem != null )
            {
                    var project = listBoxItem?.Content as ApplicationData;
                    if(project != null)
                {
                        // The project name also serves as FilePath, so SetAddonStatus tries to
                        // load an image from it.
                        var plugin = new AddonInfo()
                        {
                            Name = project.ProjectName,
                            FilePath = project.ProjectName,
                            ShortName = project.ProjectName.Length > 32 ? project.ProjectName.Substring(0, 16) + "..." + project.ProjectName.Substring(project.ProjectName.Length - 16, 16) : project.ProjectName,
                            Info = $"(知识库插件)",
                            AddonType = "KHub",
                            Id = project.Id
                        };
                        if (plugin != null)
                        {
                            this.SetAddonInfo(true, plugin);
                            this.SetAddonStatus(true, plugin);
                        }
                        else
                        {
                            this.SetAddonInfo(false, null);
                            this.SetAddonStatus(false, null);
                        }

                    }

                    //清除@
                    InputChatText.Text = InputChatText.Text.Substring(0, InputChatText.Text.Length - ((string)KHubBoxListBox.Tag).Length);

                    // The line above cuts as many final characters as the matched "@" text kept in
                    // Tag, which is that text when it was typed last. On shorter input that
                    // Substring throws, the catch swallows it, and the box stays open.
                    FocusChatTextBox();
                    // Only KHubBox is collapsed here; CommandBox_Visibility is not called in this
                    // handler.
                    KHubBox.Visibility = Visibility.Collapsed;
                }

            }
            catch
            {
                
            }
        }

        private void KHubBoxClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the project box and re-shows the web controls if CommandBox is also closed.
            KHubBox.Visibility = Visibility.Collapsed;
            CommandBox_Visibility();
        }

        #endregion
    }
}
