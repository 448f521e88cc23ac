/*
 * Hosts a WPF chat panel inside a WinForms control, sends the user's request to an
 * OpenAI-compatible chat model that can call PowerPoint and common plugins, and inserts exported
 * text or images into the active slide. The constructor builds a primary and a backup kernel with
 * the same plugins; each send tries the primary kernel with tools, then the backup kernel, then a
 * plain streamed reply without tools, each under a retry policy. All three tiers share one
 * ChatHistory, guarded by a lock and trimmed to five rounds. StopChat cancels the running send and
 * rolls back its user message. PostToUi runs work on the synchronization context captured at
 * construction. Dispose cancels any send and releases hosted WebView2 controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Threading;
using System.Threading.Tasks;
using AlreFen;
using AlreFen.UI;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using Microsoft.Web.WebView2.WinForms;
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Interface;
using VelriLia.Common.Utils;
using VelriLia.Office.Utils;
using OfficeAI;
using OfficeAI.Chat;
using Point = System.Drawing.Point;
using Polly;
namespace VelriLia.Office.UI
{
    public class UCAIBuffPpt : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// Serialises changes to ChatHistory, because RunWithAutoToolCallsAsync and GenText
        /// continue after ConfigureAwait(false) off the UI thread while StopChat edits the history
        /// on the UI thread.
        /// </summary>
        private readonly object _chatHistoryLock = new object();

        public readonly ChatUI ChatUI;

        /// <summary>
        /// Starts with the system prompt added in the constructor; both kernels and GenText append
        /// to it, and TrimChatHistory keeps it bounded.
        /// </summary>
        private ChatHistory ChatHistory = new ChatHistory();

        /// <summary>
        /// Primary kernel, tried first on each send; null if construction failed, in which case the
        /// send goes straight to the later tiers.
        /// </summary>
        private Kernel kernel;
        /// <summary>
        /// Backup kernel, used only when the primary tier ends with an empty reply; it carries the
        /// same two plugins as the primary.
        /// </summary>
        private Kernel backUpKernel;
        private Microsoft.Office.Interop.PowerPoint.Application app;

        private volatile bool _isDisposed;
        /// <summary>
        /// Captured in the constructor; if the control was built where
        /// SynchronizationContext.Current is null, PostToUi simply runs work inline.
        /// </summary>
        private readonly SynchronizationContext _uiContext;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost2;

        /// <summary>
        /// Runs the action inline when already on the captured context or when there is none;
        /// otherwise Send blocks the calling thread until the action has run on the UI thread. Does
        /// nothing after disposal.
        /// </summary>
        private void PostToUi(Action a)
        {
            if (_isDisposed) return;
            if (_uiContext == null || SynchronizationContext.Current == _uiContext)
            {
                a();
                return;
            }
            _uiContext.Send(_ => a(), null);
        }

        /// <summary>
        /// Same marshalling as the Action overload, but any exception from f is caught on the UI
        /// thread and rethrown on the caller's thread; returns default(T) after disposal without
        /// calling f.
        /// </summary>
        private T PostToUi<T>(Func<T> f)
        {
            if (_isDisposed) return default(T);
            if (_uiContext == null || SynchronizationContext.Current == _uiContext)
            {
                return f();
            }
            T result = default(T);
            Exception ex = null;
            _uiContext.Send(delegate (object _)
            {
                try
                {
                    result = f();
                }
                catch (Exception invokeEx)
                {
                    ex = invokeEx;
                }
            }, null);
            if (ex != null)
            {
                throw ex;
            }
            return result;
        }

        private volatile bool _autoScroll = true;

        /// <summary>
        /// Makes the Send button act as Stop while a request is running; the click handler checks
        /// it first.
        /// </summary>
        private volatile bool _isChatting = false;
        /// <summary>
        /// One source per send. The send handler keeps its own copy and compares it with this field
        /// in its finally block, to tell whether StopChat or a newer send has replaced it.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// The prompt text of the running send, written back into the input box when the user
        /// stops.
        /// </summary>
        private string _cacheTextBoxText;
        /// <summary>
        /// Set when RunWithAutoToolCallsAsync has already shown a non-empty reply through
        /// UpdateMessage; the send handler then skips HandleChatResult so the reply is not added a
        /// second time.
        /// </summary>
        private volatile bool _chatCompleted;

        /// <summary>
        /// With ServerType 0 both kernels use the hosted service with the user's token and separate
        /// main and backup URLs; otherwise both point at the user-configured endpoint, model and
        /// key, so the backup tier repeats the same service. Each plugin instance gets the
        /// PowerPoint application, the chat panel and the captured UI context.
        /// </summary>
        public UCAIBuffPpt(List<PromptTemp> cmds, List<ApplicationData> khubs, Microsoft.Office.Interop.PowerPoint.Application app)
        {
            // Captured before anything else so the plugins and PostToUi all receive the context of
            // the creating thread.
            _uiContext = SynchronizationContext.Current;
            this.app = app;
            InitializeComponent();
            var aiModelConfig = Static.GetAIModelConfig(false);
            try
            {
                ChatUI = new ChatUI(cmds, khubs);
                elementHost2.Child = ChatUI;

                // Init is started without being awaited, so the constructor returns and wires the
                // events before Init finishes.
                ChatUI.Init().ConfigureAwait(false);
                ChatUI.SendChatBtn.Click += SendChatBtn_Click;
                ChatUI.OnExportBtnClick += OnExportBtn_Click;
                ChatUI.OnExportImagesBtnClick += OnExportImagesBtn_Click;
                ChatUI.OnExportWebViewBtnClick += OnExportWebViewBtn_Click;
                // ServerType 0 selects the hosted service; any other value uses the user's own
                // model configuration.
                if (aiModelConfig.ServerType == 0)
                {
                    var option = new EndPointOption
                    {
                        Model = "OfficeModel",
                        Key = Static.LocalData.Token,
                        EndPoint = Static.ConnectionManager.GetGenUrl() + "v1"
                    };
                    var builder = Kernel.CreateBuilder();
                    builder.AddOpenAIChatCompletion(
                    option.Model,
                    new Uri(option.EndPoint),
                    option.Key,
                    Static.LocalData.UserId);
                    this.kernel = builder.Build();
                    this.kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    this.kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.PptPlugin(this.app, ChatUI, _uiContext), "SysPptPlugin");
                    // Both kernels get the same culture so prompts and function calls are
                    // formatted alike on either tier.
                    this.kernel.Culture = new CultureInfo("zh-Hans");

                    // Same token and model as the primary kernel; only the base URL differs,
                    // coming from GetGenBackupUrl.
                    var option2 = new EndPointOption
                    {
                        Model = "OfficeModel",
                        Key = Static.LocalData.Token,
                        EndPoint = Static.ConnectionManager.GetGenBackupUrl() + "v1"
                    };
                    var builder2 = Kernel.CreateBuilder();
                    builder2.AddOpenAIChatCompletion(
                    option2.Model,
                    new Uri(option2.EndPoint),
                    option2.Key,
                    Static.LocalData.UserId);
                    this.backUpKernel = builder2.Build();
                    this.backUpKernel.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    this.backUpKernel.ImportPluginFromObject(new global::Office.Utils.Plugins.PptPlugin(this.app, ChatUI, _uiContext), "SysPptPlugin");
                    this.backUpKernel.Culture = new CultureInfo("zh-Hans");
                }
                else
                {
                    // User-configured endpoint: the primary and backup kernels are built from
                    // identical settings.
                    var option = new EndPointOption
                    {
                        Model = aiModelConfig.ModelID,
                        Key = aiModelConfig.APIKey,
                        EndPoint = aiModelConfig.APIUrl
                    };
                    var builder = Kernel.CreateBuilder();
                    builder.AddOpenAIChatCompletion(
                    option.Model,
                    new Uri(option.EndPoint),
                    option.Key);
                    this.kernel = builder.Build();
                    this.kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    this.kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.PptPlugin(this.app, ChatUI, _uiContext), "SysPptPlugin");
                    this.kernel.Culture = new CultureInfo("zh-Hans");
                    var option2 = new EndPointOption
                    {
                        Model = aiModelConfig.ModelID,
                        Key = aiModelConfig.APIKey,
                        EndPoint = aiModelConfig.APIUrl
                    };
                    var builder2 = Kernel.CreateBuilder();
                    builder2.AddOpenAIChatCompletion(
                        option2.Model,
                        new Uri(option2.EndPoint),
                        option2.Key,
                        null,
                        null);
                    this.backUpKernel = builder2.Build();
                    this.backUpKernel.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    this.backUpKernel.ImportPluginFromObject(new global::Office.Utils.Plugins.PptPlugin(this.app, ChatUI, _uiContext), "SysPptPlugin");
                    this.backUpKernel.Culture = new CultureInfo("zh-Hans");
                }
                // Added once per control; TrimChatHistory counts and removes only User and
                // Assistant entries, so this message stays at the front.
                this.ChatHistory.AddSystemMessage("你是在PowerPoint或WPS演示中以插件的形式运行的办公智能体,尽量调用加载的工具解决问题,如果缺少要解决的问题的已知条件数据可向用户询问,必要时调用工具获取当前选中文本信息");
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the control still appears; kernels left null make
                // the send handler skip the tool tiers.
                CommonUtils.LogError(ex.Message, "PPT智能体初始化");
            }
        }
        #region dispose
        /// <summary>
        /// Safe to call more than once because of the _isDisposed guard. The running send is
        /// cancelled so its awaits end, and the WebView2 and designer components are released only
        /// when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            _isDisposed = true;
            _isChatting = false;
            try
            {
                // Cancelling before disposing lets an in-flight send observe the token rather than
                // a disposed source.
                _cts?.Cancel();
            }
            catch { }
            try
            {
                _cts?.Dispose();
            }
            catch { }
            _cts = null;
            if (disposing)
            {
                _autoScroll = false;
                // WebView2 controls inside the hosted WPF tree are released explicitly before the
                // host itself is disposed.
                DisposeWebView2IfAny();
                components?.Dispose();
            }
            this.app = null;
            this.kernel = null;
            this.backUpKernel = null;
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Designer layout: a single ElementHost fills the control and later receives ChatUI as its
        /// WPF child.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            this.elementHost2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost2.Location = new System.Drawing.Point(0, 0);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(617, 857);
            this.elementHost2.TabIndex = 0;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = null;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost2);
            this.Name = "UCAIBuff";
            this.Size = new System.Drawing.Size(617, 857);
            this.ResumeLayout(false);
        }

        #region 对话

        #region 辅助方法
        /// <summary>
        /// Depth-first walk of the WPF visual tree: each CustomWebControl found is told to release
        /// its WebView, and the walk still descends into its children. Any exception ends the walk
        /// quietly so disposal of the control continues.
        /// </summary>
        private static void DisposeHostedWebView2(DependencyObject root)
        {
            try
            {
                if (root == null) return;
                int count = VisualTreeHelper.GetChildrenCount(root);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(root, i);
                    if (child is CustomWebControl cwc)
                    {
                        cwc.DisposeWebViewForHost();
                    }
                    DisposeHostedWebView2(child);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The walk must run on the dispatcher that owns the WPF child; from any other thread
        /// Invoke blocks until it has finished there.
        /// </summary>
        public void DisposeWebView2IfAny()
        {
            var child = elementHost2?.Child;
            if (child != null)
            {
                if (child.Dispatcher.CheckAccess())
                {
                    DisposeHostedWebView2(child);
                }
                else
                {
                    child.Dispatcher.Invoke(() => DisposeHostedWebView2(child));
                }
            }
        }
        /// <summary>
        /// Inserts each exported image into the slide shown in the active window, all at the same
        /// fixed position and size. It runs through PostToUi so the COM calls happen on the UI
        /// thread. It returns silently when there is no active window, the view holds no slide, or
        /// the list is null or empty.
        /// </summary>
        private void OnExportWebViewBtn_Click(object sender, ExportImagesEventArgs e)
        {
            PostToUi(() =>
            {
                try
                {
                    Microsoft.Office.Interop.PowerPoint.Slide slide = null;
                    try
                    {
                        slide = app.ActiveWindow.View.Slide as Microsoft.Office.Interop.PowerPoint.Slide;
                    }
                    catch
                    {
                        // Reading ActiveWindow throws when no presentation window is open; the
                        // export is then dropped without logging.
                        return;
                    }

                    if (slide == null) return;
                    if (e == null) return;

                    var imagePathList = e.ImagePathList;
                    if (imagePathList == null || imagePathList.Count <= 0) return;

                    foreach (var imagePath in imagePathList)
                    {
                        try
                        {
                            float left = 100;
                            float top = 100;
                            float width = 400;
                            float height = 400;
                            // The picture is embedded rather than linked (LinkToFile msoFalse,
                            // SaveWithDocument true), so the slide keeps it even if the exported
                            // file is later removed.
                            slide.Shapes.AddPicture(
                                imagePath,
                                Microsoft.Office.Core.MsoTriState.msoFalse,
                                Microsoft.Office.Core.MsoTriState.msoCTrue,
                                left,
                                top,
                                width,
                                height);
                        }
                        catch (Exception pex)
                        {
                            // One image that fails to insert does not stop the rest of the list.
                            Console.WriteLine(pex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "导出WebView图片到PPT");
                }
            });
        }
        /// <summary>
        /// Same insertion as OnExportWebViewBtn_Click, at the same fixed 100, 100 position with a
        /// 400 by 400 size, but with its own log category.
        /// </summary>
        private void OnExportImagesBtn_Click(object sender, ExportImagesEventArgs e)
        {
            PostToUi(() =>
            {
                try
                {
                    // 获取活动演示文稿
                    Microsoft.Office.Interop.PowerPoint.Slide slide = null;
                    try
                    {
                        slide = app.ActiveWindow.View.Slide as Microsoft.Office.Interop.PowerPoint.Slide;
                    }
                    catch
                    {
                        // 如果无法获取活动演示文稿，则跳过
                        return;
                    }
                    if (slide == null) return;
                    if (e == null) return;
                    var imagePathList = e.ImagePathList;
                    if (imagePathList == null || imagePathList.Count <= 0) return;
                    foreach (var imagePath in imagePathList)
                    {
                        try
                        {
                            // 图片插入的位置和大小
                            float left = 100;
                            float top = 100;
                            float width = 400;
                            float height = 400;
                            // 插入图片
                            slide.Shapes.AddPicture(
                                imagePath,
                                Microsoft.Office.Core.MsoTriState.msoFalse,
                                Microsoft.Office.Core.MsoTriState.msoCTrue,
                                left,
                                top,
                                width,
                                height);
                        }
                        catch (Exception pex)
                        {
                            Console.WriteLine(pex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "导出图片到PPT");
                }
            });
        }
        /// <summary>
        /// Pastes the clipboard text into a new text box on the current slide, on the UI thread.
        /// </summary>
        private void OnExportBtn_Click(object sender, EventArgs e)
        {
            PostToUi(AddTextboxToSlide);
        }

        /// <summary>
        /// Handles one chat round. It validates the prompt, checks the daily quota on the hosted
        /// service, and shows and records the user message. Then it tries up to three tiers in
        /// order: primary kernel with tools, backup kernel with tools, and a plain streamed answer;
        /// each tier runs only if the one before it produced an empty result. As an async void
        /// handler it catches everything itself, and its finally block resets the UI unless
        /// StopChat has already done so.
        /// </summary>
        private async void SendChatBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_isDisposed) return;
            if (_isChatting)
            {
                StopChat();
                return;
            }
            string text = ChatUI.InputChatText.Text.Trim();
            if (!Helper.VerifyPrompt(text)) return;
            var aiModelConfig = Static.GetAIModelConfig(false);
            if (aiModelConfig.ServerType == 0)
            {
                // The quota check applies only to the hosted service; user-configured endpoints
                // skip it.
                if (!(await InfoUtils.VerifyUserRetry()))
                {
                    UIUtils.ShowActiveForm(Static.License, Sunny.UI.UIStyle.Blue, isEo: false);

                    CommonUtils.LogError("每日次数限制", $"PPT智能命令行-{text}");

                    return;
                }
            }
            // Cached before the UI changes so StopChat can put the text back into the input box.
            _cacheTextBoxText = text;
            ChatUI.AddUserMessage(text);
            ChatUI.SetLoadingStatus(true);
            // The local copy is what the finally block compares against _cts to detect a stop or a
            // newer send.
            var cts = _cts = new CancellationTokenSource();
            _isChatting = true;

            ChatUI.SetSendButtonGeneratingMode(true);

            // Retries exceptions except CustomException, directly or as the inner exception, and
            // also retries empty results. There are two retries waiting 2^attempt seconds, so a
            // tier makes at most three attempts, with waits of 2 s and then 4 s. When every
            // attempt returns empty, Polly returns that empty result rather than throwing.
            AsyncPolicy<string> retryPolicy = Policy<string>
            .Handle<Exception>(
                ex => !(ex is CustomException) &&
                      !(ex.InnerException is CustomException))
            .OrResult(string.IsNullOrEmpty)
            .WaitAndRetryAsync(
                retryCount: 2,
                sleepDurationProvider: retryAttempt =>
                    TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));

            try
            {
                string resultString = null;
                // The user message goes into the history before any attempt. When the user cancels,
                // StopChat removes it again.
                lock (_chatHistoryLock)
                {
                    ChatHistory.AddUserMessage(text);
                }

                try
                {
                    // A null kernel yields a null result, which sends control on to the backup
                    // tier.
                    resultString = kernel == null ? null : await retryPolicy.ExecuteAsync(async (ct) =>
                    {
                        ct.ThrowIfCancellationRequested();
                        return await RunWithAutoToolCallsAsync(text, kernel, ct).ConfigureAwait(false);
                    }, cts.Token);
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    // StopChat has already restored the input and history and cleared _cts, so the
                    // finally block skips its reset as well.
                    return;
                }
                catch (Exception ex)
                {
                    // Clears assistant and tool entries this round left behind, so the next tier
                    // starts again from the user message.
                    CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex), text);
                    RemoveLastAssistantMessageFromHistory();
                }
                // Runs when the primary tier ended empty, whether its attempts returned nothing or
                // threw.
                if (string.IsNullOrEmpty(resultString) && backUpKernel != null)
                {
                    try
                    {
                        resultString = await Policy<string>
                            .Handle<Exception>(
                                ex => !(ex is CustomException) &&
                                      !(ex.InnerException is CustomException))
                            .OrResult(string.IsNullOrEmpty)
                            .WaitAndRetryAsync(
                                retryCount: 2,
                                sleepDurationProvider: retryAttempt =>
                                    TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                            .ExecuteAsync(async (ct) =>
                            {
                                ct.ThrowIfCancellationRequested();
                                return await RunWithAutoToolCallsAsync(text, backUpKernel, ct).ConfigureAwait(false);
                            }, cts.Token);
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        CommonUtils.LogError(
                            CommonUtils.GetNestedExceptionMessages(ex), text);
                        RemoveLastAssistantMessageFromHistory();
                    }
                }
                // This is the last fallback: a plain streamed answer with no tools. Only
                // exceptions are retried here, so an empty streamed reply is not tried again.
                // GenText stops reading the stream once the token is cancelled.
                if (string.IsNullOrEmpty(resultString))
                {
                    try
                    {
                        // GenText shows its output by streaming and records its own reply in
                        // ChatHistory, so nothing from it reaches HandleChatResult.
                        await Policy
                            .Handle<Exception>(
                                ex => !(ex is CustomException) &&
                                      !(ex.InnerException is CustomException))
                            .WaitAndRetryAsync(
                                retryCount: 2,
                                sleepDurationProvider: retryAttempt =>
                                    TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                            .ExecuteAsync(async (ct) =>
                            {
                                ct.ThrowIfCancellationRequested();
                                await GenText(text, ct).ConfigureAwait(false);
                            }, cts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        CommonUtils.LogError(ex.Message, $"生成问答-{text}");
                        // After three failed streaming attempts the user sees the generic failure
                        // message; the user message stays in ChatHistory.
                        ChatUI.AddSystemMessage(MsgType.SysError, Office.Utils.Strings.ProcessFailed);
                    }
                    return;
                }
                // A non-empty result from RunWithAutoToolCallsAsync has normally already been
                // shown and flagged, so this path is skipped then.
                if (!_chatCompleted)
                {
                    HandleChatResult(resultString);
                }
                resultString = null;
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-tier handlers, such as errors thrown while
                // adding the user message to history.
                ChatUI.AddSystemMessage(MsgType.SysError, Office.Utils.Strings.ProcessFailed);
                CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex), $"PPT智能命令行-{text}");
            }
            finally
            {
                // Runs on every path, including the fallback's early return, so the button always
                // leaves Stop mode. After StopChat, which has reset all this already, _cts is null
                // or belongs to a newer send, and is left alone.
                if (_cts == cts)
                {
                    _isChatting = false;
                    ChatUI.SetLoadingStatus(false);
                    ChatUI.SetSendButtonGeneratingMode(false);
                    _cacheTextBoxText = null;
                    try
                    {
                        _cts?.Dispose();
                    }
                    catch
                    {
                    }
                    _cts = null;
                }
            }
        }
        /// <summary>
        /// Undoes the running round on the UI thread. It cancels the token, writes the prompt back
        /// into the input box, and removes the user message from both the panel and ChatHistory. It
        /// also resets the button and loading state. Does nothing when no send is running.
        /// </summary>
        private void StopChat()
        {
            if (!_isChatting) return;
            try
            {
                // Cancelling first lets the awaited model call or stream end before the state
                // below is cleared.
                _cts?.Cancel();
            }
            catch
            {
            }
            if (!string.IsNullOrEmpty(_cacheTextBoxText))
            {
                ChatUI.InputChatText.Text = _cacheTextBoxText;
            }
            ChatUI.RemoveLastUserMessage();
            RemoveLastUserMessageFromHistory();
            _isChatting = false;
            ChatUI.SetLoadingStatus(false);
            ChatUI.SetSendButtonGeneratingMode(false);
            _cacheTextBoxText = null;
            try
            {
                // The send handler's finally block leaves _cts alone once this has cleared it, so
                // a send started after this keeps its own.
                _cts?.Dispose();
            }
            catch
            {
            }
            _cts = null;
        }
        /// <summary>
        /// Makes one non-streaming completion over the shared ChatHistory with
        /// AutoInvokeKernelFunctions, so Semantic Kernel calls the plugin functions the model
        /// requests and adds the call and result messages to that history. Reasoning text from
        /// metadata is shown as thinking. A non-empty reply is shown, recorded and trimmed, and it
        /// is also returned so the caller's retry policy can judge it.
        /// </summary>
        public async Task<string> RunWithAutoToolCallsAsync(string userMessage, Kernel kernel, CancellationToken cancellationToken = default)
        {
            // The empty string counts as a failed attempt for the caller's retry policy, the same
            // as an empty model reply.
            if (_isDisposed) return string.Empty;
            // Reset on every attempt, so the flag reflects only the latest attempt that ran.
            _chatCompleted = false;
            var chatCompletionService = kernel.GetRequiredService<IChatCompletionService>();
            var openAIPromptExecutionSettings = new OpenAIPromptExecutionSettings
            {
                ToolCallBehavior = ToolCallBehavior.AutoInvokeKernelFunctions
            };
            ChatMessageContent result = await chatCompletionService.GetChatMessageContentAsync(
                chatHistory: this.ChatHistory,
                executionSettings: openAIPromptExecutionSettings,
                kernel: kernel,
                cancellationToken: cancellationToken).ConfigureAwait(false);
            // Thinking text is shown only when the metadata holds a non-null reasoning_content
            // entry whose text is not empty.
            if (result.Metadata != null &&
                result.Metadata.TryGetValue("reasoning_content", out object reasoning) &&
                reasoning != null)
            {
                string reasoningStr = reasoning.ToString();
                if (!string.IsNullOrEmpty(reasoningStr))
                {
                    ChatUI.UpdateThinkingMessage(reasoningStr);
                }
            }
            // A reply made only of tool calls has no content; it becomes empty, is not recorded,
            // and causes a retry.
            string reply = result.Content ?? string.Empty;
            if (!string.IsNullOrEmpty(reply))
            {
                ChatUI.UpdateMessage(reply);
                _chatCompleted = true;
                lock (_chatHistoryLock)
                {
                    ChatHistory.AddAssistantMessage(reply);
                    TrimChatHistory(5);
                }
            }
            return reply;
        }
        /// <summary>
        /// Scans from the end and removes only the newest User entry, which during a send is the
        /// one added for the current round; with no User entry it does nothing.
        /// </summary>
        private void RemoveLastUserMessageFromHistory()
        {
            lock (_chatHistoryLock)
            {
                for (int i = ChatHistory.Count - 1; i >= 0; i--)
                {
                    if (ChatHistory[i].Role == AuthorRole.User)
                    {
                        ChatHistory.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Removes this round's assistant and tool entries, those after the last user message, so
        /// an earlier round's reply stays.
        /// </summary>
        private void RemoveLastAssistantMessageFromHistory()
        {
            lock (_chatHistoryLock)
            {
                // Walks back from the end and stops at the newest User message, removing only
                // Assistant and Tool entries on the way. Example: [System, User, Assistant with
                // tool call, Tool, Tool] loses its last three entries and keeps the User message.
                for (int i = ChatHistory.Count - 1; i >= 0 && ChatHistory[i].Role != AuthorRole.User; i--)
                {
                    if (ChatHistory[i].Role == AuthorRole.Assistant || ChatHistory[i].Role == AuthorRole.Tool)
                    {
                        ChatHistory.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// The caller must hold _chatHistoryLock. Only User and Assistant messages are counted and
        /// removed, oldest first, so the system prompt from the constructor always stays; the tool
        /// results of a removed tool call go with it. Example: 12 such messages with maxRounds 5
        /// keeps the newest 10 and removes the first 2.
        /// </summary>
        private void TrimChatHistory(int maxRounds)
        {
            int uaCount = 0;
            for (int i = 0; i < ChatHistory.Count; i++)
            {
                var role = ChatHistory[i].Role;
                if (role == AuthorRole.User || role == AuthorRole.Assistant)
                    uaCount++;
            }
            // Each round is one user and one assistant message, so maxRounds 5 allows 10.
            int maxMessages = maxRounds * 2;
            if (uaCount <= maxMessages) return;
            int toRemove = uaCount - maxMessages;
            int idx = 0;
            // The loop keeps going after toRemove reaches zero while the front entry is a Tool
            // result. Trace with toRemove 2 over [System, User, Assistant with call, Tool,
            // Assistant, ...]: System is skipped, User and the calling Assistant are removed, the
            // orphaned Tool is removed too, and the loop stops at the next Assistant.
            while (idx < ChatHistory.Count && (toRemove > 0 || ChatHistory[idx].Role == AuthorRole.Tool))
            {
                var role = ChatHistory[idx].Role;
                if (role == AuthorRole.User || role == AuthorRole.Assistant)
                {
                    ChatHistory.RemoveAt(idx);
                    toRemove--;
                }
                else if (role == AuthorRole.Tool)
                {
                    ChatHistory.RemoveAt(idx);
                }
                else
                {
                    idx++;
                }
            }
        }

        /// <summary>
        /// Checked case-insensitively against the start of the text: a reply beginning with "false"
        /// shows the generic failure message, one beginning with "true" shows a fixed completion
        /// message, and any other text is shown as the assistant's answer. Example: "True, slide
        /// added" shows only the completion message.
        /// </summary>
        private void HandleChatResult(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (text.ToLower().StartsWith("false"))
            {
                ChatUI.AddSystemMessage(MsgType.SysError, Office.Utils.Strings.ProcessFailed);
                return;
            }
            else if (text.ToLower().StartsWith("true"))
            {
                AlreFen.ChatMessage reply = new AlreFen.ChatMessage
                {
                    Role = RoleType.Assistant,
                    MsgType = MsgType.AssisText,
                    Content = "执行完成",
                };
                ChatUI.AddAssistantMessage(reply);
                return;
            }
            AlreFen.ChatMessage answer = new AlreFen.ChatMessage
            {
                Role = RoleType.Assistant,
                MsgType = MsgType.AssisText,
                Content = text,
            };
            ChatUI.AddAssistantMessage(answer);
        }

        /// <summary>
        /// Last-resort answer without tools. It sends one request that holds only this prompt and
        /// none of ChatHistory, streams the reply into the panel, and then records the full reply
        /// in ChatHistory.
        /// </summary>
        private async Task GenText(string text, CancellationToken cancellationToken)
        {
            RequestData requestData = new RequestData(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac,
                $"你现在是在PowerPoint或WPS演示中以插件的形式运行,用户问题如下：{text}", 8000, 0.6, 0.2, 0.2, 6);
            // The serialized request data becomes the system message, and its Prompt, which wraps
            // the user's text, becomes the user message.
            string retPrompt = requestData.ToString();

            var request = new ChatRequest
            {
                Messages = new[]
                {
                    new OfficeAI.Chat.ChatMessage(ChatMessageRole.System,retPrompt),
                    new OfficeAI.Chat.ChatMessage(ChatMessageRole.User, requestData.Prompt)
                }
            };

            var aiModelConfig = Static.GetAIModelConfig(false);
            OfficeAIAPI officeAIAPI = null;
            // The hosted service uses its StreamCommand URL; otherwise the user's base URL has
            // trailing slashes trimmed before /chat/completions is added, so a base ending in /v1/
            // becomes .../v1/chat/completions.
            if (aiModelConfig.ServerType == 0)
            {
                request.Model = "glm";
                officeAIAPI = new OfficeAIAPI(Static.LocalData.Token)
                {
                    ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamCommand"
                };
            }
            else
            {
                request.Model = aiModelConfig.ModelID;
                officeAIAPI = new OfficeAIAPI(aiModelConfig.APIKey)
                {
                    ApiUrlFormat = $"{aiModelConfig.APIUrl.TrimEnd('/')}/chat/completions",
                };
            }

            string reply = "";
            // The callback runs once per streamed chunk; the cancellation token stops the stream
            // when the user presses Stop.
            await officeAIAPI.Chat.StreamChatAsync(request, (res) =>
            {
                string thinking = Helper.GetThinkingText(res);
                if (!string.IsNullOrEmpty(thinking))
                {
                    ChatUI.UpdateThinkingMessage(thinking);
                }
                // Helper.ExtractChatContent adds each chunk to reply through ref and returns only
                // the chunk, so after the stream ends reply holds the text that was streamed.
                ChatUI.UpdateMessage(Helper.ExtractChatContent(res, ref reply));

            }, cancellationToken);
            // An empty stream adds nothing to the history; the user message for this round was
            // already added by the send handler.
            if (!string.IsNullOrEmpty(reply))
            {
                lock (_chatHistoryLock)
                {
                    ChatHistory.AddAssistantMessage(reply);
                    TrimChatHistory(5);
                }
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Creates a 600 by 400 text box at the top-left of the current slide and pastes the
        /// clipboard into its text range. Nothing happens when there is no active slide or the
        /// clipboard holds no text, and any failure is logged. It is called through PostToUi so the
        /// clipboard and COM calls run on the UI thread.
        /// </summary>
        private void AddTextboxToSlide()
        {
            try
            {
                Microsoft.Office.Interop.PowerPoint.Slide slide = null;
                try
                {
                    slide = app.ActiveWindow.View.Slide as Microsoft.Office.Interop.PowerPoint.Slide;
                }
                catch
                {
                    return;
                }
                if (slide == null)
                {
                    return;
                }
                if (System.Windows.Clipboard.ContainsText())
                {
                    float left = 0;
                    float top = 0;
                    float width = 600;
                    float height = 400;
                    slide.Shapes.AddTextbox(Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal, left, top, width, height)
                        .TextFrame.TextRange.Paste();
                }
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "导出文本到PPT");
            }
        }
    }
}
