/*
 * Hosts a WPF chat panel inside a Windows Forms control for Word and answers each prompt with a
 * Semantic Kernel chat that may call plugin functions on its own. Each prompt first goes to a
 * primary kernel, then to a backup kernel, and finally to a streaming web chat. The constructor
 * builds the panel, wires its button events, seeds one shared ChatHistory with a system message
 * and starts building the kernels; sends are refused until initDone is set. While a reply is being
 * generated, the send button acts as a cancel: it restores the input text and removes that turn's
 * user message from both the panel and the history. The history is guarded by _historyLock and
 * trimmed after each assistant reply, and the export handlers route Word calls through the
 * captured SynchronizationContext.
 */
using AlreFen;
using AlreFen.UI;
using HandyControl.Controls;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using Microsoft.Web.WebView2.Core;
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Utils;
using VelriLia.Office.Utils;
using Newtonsoft.Json;

using OfficeAI.Chat;

using Polly;

using Sunny.UI;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Forms;

using Application = Microsoft.Office.Interop.Word.Application;
using Clipboard = System.Windows.Clipboard;
using Control = System.Windows.Forms.Control;
using Graphics = System.Drawing.Graphics;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Forms.UserControl;

namespace VelriLia.Office.UI
{
    /// <summary>
    /// Must be constructed on Word's UI thread, because the context captured there is what
    /// InvokeOnUi and WordPlugin marshal back to; Dispose cancels any generation and tears down the
    /// WebView2 content.
    /// </summary>
    public class UCAIBuffWord : UserControl
    {
        /// <summary>
        /// Assigned as elementHost2's child in the constructor; prompt input, message display and
        /// all export events go through it.
        /// </summary>
        public readonly ChatUI ChatUI; // 导航框(WebView2与Native消息通信)       

        private Application wordApp;
        /// <summary>
        /// Both kernels stay null until InitializeKernel finishes, and are set back to null on
        /// dispose.
        /// </summary>
        private Kernel kernel;
        private Kernel kernelBackUp; //备用Kernel
        /// <summary>
        /// Set only after both kernels were built; a failed build leaves it false, so every send
        /// then reports that the engine is initializing.
        /// </summary>
        private volatile bool initDone;  // Kernel初始化完成标志
        private volatile bool disposed;
        /// <summary>
        /// True from the start of a send until its finally block or CancelGeneration runs; while
        /// true, the send button cancels instead of sending.
        /// </summary>
        private volatile bool isGenerating;
        /// <summary>
        /// Holds one token source per send; a send's finally block resets shared state only when
        /// this field still refers to its own source.
        /// </summary>
        private CancellationTokenSource generationCts;
        private string inputTextBeforeSendChatBtnClick; //默认是Null,发送后不为空(主要用于取消发送消息时，恢复输入框内容)
        /// <summary>
        /// Reset at the start of each kernel attempt and set once a non-empty reply has been pushed
        /// to ChatUI, so ExecuteResult does not show it a second time.
        /// </summary>
        private volatile bool replyShown;
        /// <summary>
        /// Null when the constructor ran without a context, in which case InvokeOnUi runs its
        /// delegates inline.
        /// </summary>
        private readonly SynchronizationContext _syncCtx;
        private IContainer components;

        private System.Windows.Forms.Integration.ElementHost elementHost2;
        #region - WebView2资源清理（避免 0xc0000005）-

        /// <summary>
        /// 供外部在 FormClosed/FormClosing 里兜底调用：把 WebView2/HwndHost/CoreWebView2 提前释放掉
        /// </summary>
        public void DisposeWebView2IfAny()
        {
            // Child is null when the constructor failed before assigning ChatUI; there is nothing
            // to release then.
            var uiElement = elementHost2?.Child;
            if (uiElement == null)
                return;

            // WPF elements may only be touched on their dispatcher thread; Invoke blocks the
            // caller until the walk has finished.
            var dispatcher = ((System.Windows.Threading.DispatcherObject)uiElement).Dispatcher;

            void DoDispose()
            {
                DisposeWebView2RecursiveSafe(uiElement);
            }

            if (dispatcher.CheckAccess())
                DoDispose();
            else
                dispatcher.Invoke(DoDispose);
        }
        /// <summary>
        /// Walks the visual tree depth first, calling DisposeWebViewForHost on each
        /// CustomWebControl below the node passed in (not on that node itself) and still descending
        /// into it; an exception ends the loop at the node where it occurred, while the nodes above
        /// it go on with their remaining children.
        /// </summary>
        private static void DisposeWebView2RecursiveSafe(DependencyObject d)
        {
            try
            {
                if (d == null) return;

                int count = VisualTreeHelper.GetChildrenCount(d);
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(d, i);
                    if (child is CustomWebControl webControl)
                        webControl.DisposeWebViewForHost();

                    DisposeWebView2RecursiveSafe(child);
                }
            }
            catch { /* ignore */ }
        }
        #endregion
        // 会话历史（共享跨轮次）
        private readonly object _historyLock = new object();

        /// <summary>
        /// One history for all turns, read directly by both kernels; its first entry is the system
        /// message added in the constructor.
        /// </summary>
        private ChatHistory _sessionHistory = new ChatHistory();
        /// <summary>
        /// Failures here are only logged; if ChatUI cannot be created, no button events are wired
        /// and the panel stays empty.
        /// </summary>
        public UCAIBuffWord(List<PromptTemp> cmds, List<ApplicationData> khubs, Application wordApp)
        {
            _syncCtx = SynchronizationContext.Current;
            this.wordApp = wordApp;
            InitializeComponent();
            try
            {
                ChatUI = new ChatUI(cmds, khubs);
                elementHost2.Child = ChatUI;
                ChatUI.Init().ConfigureAwait(false);
                //发送消息前会对模型配置、综合程序等进行验证(模型执行只返回最终结果) 
                ChatUI.SendChatBtn.Click += SendChatBtn_Click;
                ChatUI.OnExportBtnClick += OnExportBtn_Click;                
                ChatUI.OnExportImagesBtnClick += OnExportImagesBtn_Click;
                ChatUI.OnExportWebViewBtnClick += ExportToDocForChatUI;
                // This is the first history entry, and TrimSessionHistory skips system entries, so
                // it survives every trim.
                _sessionHistory.AddSystemMessage("你是在Word或WPS文字中以插件的形式运行的办公智能体,尽量调用加载的工具解决问题,如果缺少要解决的问题的已知条件数据可向用户询问,必要时调用工具获取当前选中的文本信息");
                // The kernels are built in a later continuation after the constructor returns
                // (InitializeKernel yields first); initDone gates sends until then.
                InitializeKernel();
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "Word智能体初始化");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes Dispose run only once; InitializeKernel, sends and
            // RunWithAutoToolCallsAsync check it too.
            if (disposed) return;
            disposed = true;

            if (disposing)
            {
                initDone = false;
                isGenerating = false;

                // The token is cancelled before its source is disposed, so awaits still pending in
                // a send observe the cancellation.
                try { generationCts?.Cancel(); } catch { }
                try { generationCts?.Dispose(); } catch { }
                generationCts = null;

                // WebView2 is released before the container's components, while its dispatcher is
                // still usable.
                DisposeWebView2IfAny();

                if (components != null)
                    components.Dispose();
            }

            // The references are cleared whether the call comes from Dispose or from the finalizer
            // path.
            wordApp = null;
            kernel = null;
            kernelBackUp = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// elementHost2 fills the whole control; its child stays null until the constructor assigns
        /// ChatUI.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost2
            // 
            this.elementHost2.Dock = DockStyle.Fill;
            this.elementHost2.Location = new System.Drawing.Point(0, 0);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(617, 857);
            this.elementHost2.TabIndex = 0;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = null;
            // 
            // UCAIBuffWord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost2);
            this.Name = "UCAIBuff";
            this.Size = new System.Drawing.Size(617, 857);
            this.ResumeLayout(false);
        }

        #region - 主线程同步调度 -

        /// <summary>
        /// Uses Send, not Post, so the calling thread blocks until func has run on the UI thread;
        /// an exception raised there is captured and thrown again on the caller's thread, and the
        /// result is returned the same way.
        /// </summary>
        private T InvokeOnUi<T>(Func<T> func)
        {
            // 在 UI 线程，或未捕获 SynchronizationContext：直接执行
            if (_syncCtx == null || SynchronizationContext.Current == _syncCtx)
                return func();

            // 非 UI 线程发来的请求：同步派回 UI
            T result = default;
            Exception err = null;
            _syncCtx.Send(_ =>
            {
                try { result = func(); }
                catch (Exception ex) { err = ex; }
            }, null);

            if (err != null) throw err;
            return result;
        }

        // 供 Fire-and-Forget 的异步延续在 UI 线程安全执行 COM 调用
        // 发送 COM 调用到 UI 线程执行,Word COM 必须由创建它的主线程(UI线程)调用
        private void InvokeOnUi(Action action)
        {
            // Wraps the action as a Func that returns null, so both overloads share one
            // marshalling and exception path.
            InvokeOnUi<object>(() =>
            {
                action();
                return null;
            });
        }
        #endregion

        #region - 智能体命令执行 -

        /// <summary>
        /// 初始化Kernel
        /// </summary>
        private async Task InitializeKernel()
        {
            // Yielding lets the constructor's unawaited call return before any kernel is built;
            // disposal in the meantime stops the build.
            await Task.Yield();
            if (disposed) return;

            try
            {
                AIModelConfig sysConfig = Static.GetAIModelConfig();
                // A ServerType of 0 uses the service endpoints with the login token and user id;
                // any other value uses the private model's id, key and URL.
                if (sysConfig.ServerType == 0)
                {
                    //综合服务处理
                    var endpoint = new EndPointOption();
                    endpoint.Model = "OfficeModel";
                    endpoint.Key = Static.LocalData.Token;
                    // The primary kernel uses the generation URL with "v1" appended; the backup
                    // kernel below uses the backup URL in the same way.
                    endpoint.EndPoint = Static.ConnectionManager.GetGenUrl() + "v1";
                    var kernelBuilder = Kernel.CreateBuilder()
                   .AddOpenAIChatCompletion(endpoint.Model, new Uri(endpoint.EndPoint), endpoint.Key, Static.LocalData.UserId);
                    kernel = kernelBuilder.Build();

                    // Each kernel gets its own plugin instances, all sharing ChatUI and _syncCtx,
                    // so WordPlugin can marshal its COM calls back to the UI thread.
                    kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.WordPlugin(wordApp, ChatUI, _syncCtx), "SysWordPlugin");
                    kernel.Culture = new CultureInfo("zh-Hans");

                    var endpoint1 = new EndPointOption();
                    endpoint1.Model = "OfficeModel";
                    endpoint1.Key = Static.LocalData.Token;
                    endpoint1.EndPoint = Static.ConnectionManager.GetGenBackupUrl() + "v1";
                    var kernelBuilder1 = Kernel.CreateBuilder()
                   .AddOpenAIChatCompletion(endpoint1.Model, new Uri(endpoint1.EndPoint), endpoint1.Key, Static.LocalData.UserId);
                    kernelBackUp = kernelBuilder1.Build();

                    kernelBackUp.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    kernelBackUp.ImportPluginFromObject(new global::Office.Utils.Plugins.WordPlugin(wordApp, ChatUI, _syncCtx), "SysWordPlugin");
                    kernelBackUp.Culture = new CultureInfo("zh-Hans");
                }
                else
                {
                    //私有模型处理             
                    var endpoint = new EndPointOption();
                    endpoint.Model = sysConfig.ModelID;
                    endpoint.Key = sysConfig.APIKey;
                    // Trailing slashes are removed before the Uri is built, so a configured URL
                    // ending in "/" and one without it give the same endpoint.
                    endpoint.EndPoint = sysConfig.APIUrl.TrimEnd('/');
                    // 为 Kernel 注册聊天完成服务            
                    var kernelBuilder = Kernel.CreateBuilder()
                    .AddOpenAIChatCompletion(endpoint.Model, new Uri(endpoint.EndPoint), endpoint.Key);
                    kernel = kernelBuilder.Build();

                    kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    kernel.ImportPluginFromObject(new global::Office.Utils.Plugins.WordPlugin(wordApp, ChatUI, _syncCtx), "SysWordPlugin");
                    kernel.Culture = new CultureInfo("zh-Hans");

                    var endpoint1 = new EndPointOption();
                    endpoint1.Model = sysConfig.ModelID;
                    endpoint1.Key = sysConfig.APIKey;
                    endpoint1.EndPoint = sysConfig.APIUrl.TrimEnd('/');
                    // 为 Kernel 注册聊天完成服务            
                    var kernelBuilder1 = Kernel.CreateBuilder()
                    .AddOpenAIChatCompletion(endpoint.Model, new Uri(endpoint.EndPoint), endpoint.Key);
                    kernelBackUp = kernelBuilder1.Build();

                    kernelBackUp.ImportPluginFromObject(new global::Office.Utils.Plugins.CommonPlugin(ChatUI), "CommonPlugin");
                    kernelBackUp.ImportPluginFromObject(new global::Office.Utils.Plugins.WordPlugin(wordApp, ChatUI, _syncCtx), "SysWordPlugin");
                    kernelBackUp.Culture = new CultureInfo("zh-Hans");
                }
                // Reached only after both kernels were built; any exception before this point is
                // logged and leaves sends blocked.
                initDone = true;
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "Word智能体Kernel初始化");
            }
        }
        /// <summary>
        /// Runs on the UI thread as an async void event handler, so every failure is caught inside;
        /// the reply is tried on the primary kernel, then the backup kernel, then the web chat.
        /// </summary>
        private async void SendChatBtn_Click(object sender, RoutedEventArgs e)
        {
            if (disposed) return;

            if (isGenerating)
            {
                CancelGeneration();
                return;
            }

            string userMessage = ChatUI.InputChatText.Text.Trim();
            if (!Helper.VerifyPrompt(userMessage)) return;

            if (!initDone)
            {
                ChatUI.AddSystemMessage(MsgType.SysError, "AI引擎正在初始化，请稍后再试...");
                return;
            }

            AIModelConfig sysConfig = Static.GetAIModelConfig();
            if (sysConfig.ServerType == 0)
            {
                // Only for the service backend: a failed usage check opens the license form and
                // returns before anything is shown or recorded.
                if (!await InfoUtils.VerifyUserRetry())
                {
                    UIUtils.ShowActiveForm(Static.License, UIStyle.Blue);
                    CommonUtils.LogError("每日次数限制", $"Word智能命令行-{userMessage}");  
                    return;
                }
            }

            // Kept so that CancelGeneration can put the text back into the input box.
            inputTextBeforeSendChatBtnClick = userMessage;

            ChatUI.AddUserMessage(userMessage);
            ChatUI.SetLoadingStatus(true);
            // The local copy lets the finally block tell whether this send still owns the shared
            // state after a cancel or a newer send.
            var cts = generationCts = new CancellationTokenSource();
            isGenerating = true;
            ChatUI.SetSendButtonGeneratingMode(true);
            // Retries on any exception that is not a CustomException (directly or as the inner
            // exception) and on a null or empty result; with 2 retries the waits are 2^1 = 2 s and
            // 2^2 = 4 s, so there are up to three attempts.
            var retryPolicy = Policy
                .Handle<Exception>(ex => !(ex is CustomException) && !(ex.InnerException is CustomException))
                .OrResult<string>(res => string.IsNullOrEmpty(res))
                .WaitAndRetryAsync(
                    retryCount: 2,
                    sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt))
                );
            try
            {
                string result = null;
                // The user message is appended once, before any attempt. Retries and the backup
                // kernel all reuse the same history entry, and CancelGeneration removes it.
                lock (_historyLock) { _sessionHistory.AddUserMessage(userMessage); }
                try
                {
                    result = await retryPolicy.ExecuteAsync(async ct =>
                    {
                        ct.ThrowIfCancellationRequested();
                        // Every attempt sends the same shared history, which already holds this
                        // turn's user message.
                        return await RunWithAutoToolCallsAsync(userMessage, kernel, ct).ConfigureAwait(false);
                    }, cts.Token);
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    // 取消：CancelGeneration 已从历史中移除本轮用户消息；超时不算取消，继续下一层
                    return;
                }
                catch (Exception ex)
                {
                    // Removes this turn's assistant and tool entries so a half-finished tool-call
                    // sequence is not sent to the backup kernel.
                    CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex), userMessage);
                    RemoveLastAssistantMessage();
                }
                // The backup kernel is tried only when the primary kernel gave no text, with the
                // same retry rules and waits.
                if (string.IsNullOrEmpty(result) && kernelBackUp != null)
                {
                    try
                    {
                        result = await Policy
                            .Handle<Exception>(ex => !(ex is CustomException) && !(ex.InnerException is CustomException))
                            .OrResult<string>(r => string.IsNullOrEmpty(r))
                            .WaitAndRetryAsync(2, r => TimeSpan.FromSeconds(Math.Pow(2, r)))
                            .ExecuteAsync(async ct =>
                            {
                                ct.ThrowIfCancellationRequested();
                                return await RunWithAutoToolCallsAsync(userMessage, kernelBackUp, ct).ConfigureAwait(false);
                            }, cts.Token);
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        // Cancellation requested by the user ends the send here; CancelGeneration
                        // has already reset the UI.
                        return;
                    }
                    catch (Exception ex)
                    {
                        CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex), userMessage);
                        RemoveLastAssistantMessage();
                    }
                }

                // Last resort: this retry policy reacts to exceptions only, not to empty results,
                // and WebChatAsync streams straight into ChatUI.
                if (string.IsNullOrEmpty(result))
                {
                    //带重试的网页聊天
                    try
                    {
                        await Policy
                            .Handle<Exception>(ex => !(ex is CustomException) && !(ex.InnerException is CustomException))
                            .WaitAndRetryAsync(
                                retryCount: 2,
                                sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)) // 指数退避（2秒）
                            )
                            .ExecuteAsync(async ct =>
                            {
                                ct.ThrowIfCancellationRequested(); // 支持手动取消
                                await WebChatAsync(userMessage, ct).ConfigureAwait(false);
                            }, cts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        
                    }
                    catch (Exception ex)
                    {
                        CommonUtils.LogError(ex.Message, $"生成问答-{userMessage}");
                        ChatUI.AddSystemMessage(MsgType.SysError, Office.Utils.Strings.ProcessFailed);                        
                    }
                }
                else if (!replyShown)
                {
                    ExecuteResult(result);
                }

                result = null;
            }
            catch (Exception ex)
            {
                // Catches anything the inner handlers let through, such as errors raised by ChatUI
                // calls.
                ChatUI.AddSystemMessage(MsgType.SysError, Office.Utils.Strings.ProcessFailed);
                CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex), $"Word智能命令行-{userMessage}");
            }
            finally
            {
                // Runs after the early cancel returns as well. If CancelGeneration has already
                // reset these, generationCts is null or belongs to a newer send, and is left alone.
                if (generationCts == cts)
                {
                    isGenerating = false;
                    ChatUI.SetLoadingStatus(false);
                    ChatUI.SetSendButtonGeneratingMode(false);
                    inputTextBeforeSendChatBtnClick = null;

                    try { generationCts?.Dispose(); } catch { }
                    generationCts = null;
                }
            }
        }
        /// <summary>
        /// Resets the UI at once instead of waiting for the send's finally block; that block then
        /// finds generationCts changed and leaves the state alone.
        /// </summary>
        private void CancelGeneration()
        {
            if (!isGenerating) return;

            try { generationCts?.Cancel(); } catch { }

            if (!string.IsNullOrEmpty(inputTextBeforeSendChatBtnClick))
                ChatUI.InputChatText.Text = inputTextBeforeSendChatBtnClick;

            // Removes the most recent user entry from both the panel and the history; assistant or
            // tool entries already added after it in the history are not removed.
            ChatUI.RemoveLastUserMessage();
            RemoveLastUserMessage();
            isGenerating = false;
            ChatUI.SetLoadingStatus(false);
            ChatUI.SetSendButtonGeneratingMode(false);
            inputTextBeforeSendChatBtnClick = null;

            try { generationCts?.Dispose(); } catch { }
            generationCts = null;
        }
        /// <summary>
        /// Matches prefixes without regard to case: "False: ..." shows the failure text, "TRUE ok"
        /// shows a fixed completion message, and any other text is shown as it is.
        /// </summary>
        private void ExecuteResult(string result)
        {
            if (string.IsNullOrEmpty(result)) return;
            if (result.ToLower().StartsWith("false"))
            {
                ChatUI.AddSystemMessage(MsgType.SysError, Office.Utils.Strings.ProcessFailed);
            }
            else if (result.ToLower().StartsWith("true"))
            {
                var msg = new AlreFen.ChatMessage { Role = RoleType.Assistant, MsgType = MsgType.AssisText, Content = "执行完成" };
                ChatUI.AddAssistantMessage(msg);
            }
            else
            {
                var msg = new AlreFen.ChatMessage { Role = RoleType.Assistant, MsgType = MsgType.AssisText, Content = result };
                ChatUI.AddAssistantMessage(msg);
            }
        }
        /// <summary>
        /// Sends a two-message request (a fixed system prompt and this question) that does not
        /// include the session history; the backend is chosen by ServerType just as in
        /// InitializeKernel.
        /// </summary>
        private async Task WebChatAsync(string text, CancellationToken cancellationToken)
        {
            var request = new ChatRequest();
            var messages = new OfficeAI.Chat.ChatMessage[]
            {
                new OfficeAI.Chat.ChatMessage(OfficeAI.Chat.ChatMessageRole.System,"你现在是在Word或WPS文字中以插件的形式运行,用户问题如下："),
                new OfficeAI.Chat.ChatMessage(OfficeAI.Chat.ChatMessageRole.User,text),
                };
            request.Messages = messages;
            var sysConfig = Static.GetAIModelConfig();
            OfficeAI.OfficeAIAPI chatApi = null;
            if (sysConfig.ServerType == 0)
            {
                request.Model = "glm";
                chatApi = new OfficeAI.OfficeAIAPI(Static.LocalData.Token);
                chatApi.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamCommand";
            }
            else
            {
                request.Model = sysConfig.ModelID;
                chatApi = new OfficeAI.OfficeAIAPI(sysConfig.APIKey);
                // Private backends get "/chat/completions" appended to the configured URL after
                // its trailing slashes are removed.
                chatApi.ApiUrlFormat = $"{sysConfig.APIUrl.TrimEnd('/')}/chat/completions";
            }

            // 用于累积完整响应文本
            string fullText = "";

            await chatApi.Chat.StreamChatAsync(request, async result =>
            {
                // 显示 thinking 内容
                var thinking = Helper.GetThinkingText(result);
                if (!string.IsNullOrEmpty(thinking))
                {
                    ChatUI.UpdateThinkingMessage(thinking);
                }

                ChatUI.UpdateMessage(Helper.ExtractChatContent(result, ref fullText));
            }, cancellationToken);
            // Only a non-empty reply is stored, paired with the user entry added when the send
            // began.
            if (!string.IsNullOrEmpty(fullText))
            {
                lock (_historyLock)
                {
                    _sessionHistory.AddAssistantMessage(fullText);
                    TrimSessionHistory(5);
                }
            }
        }
        /// <summary>
        /// The kernel parameter hides the field, so callers choose between the primary and backup
        /// kernels; the returned text is empty when disposed or when the model returns no content.
        /// </summary>
        public async Task<string> RunWithAutoToolCallsAsync(string userMessage,
                                                         Kernel kernel,
                                                         CancellationToken cancellationToken = default)
        {
            if (disposed) return string.Empty;
            // Reset on every attempt, so the value left afterwards describes the last attempt
            // only.
            replyShown = false;
            var chatService = kernel.GetRequiredService<IChatCompletionService>();
            // With automatic invocation the connector calls plugin functions itself and records
            // the tool calls and results in the history it was given, then returns the final
            // assistant message.
            var settings = new OpenAIPromptExecutionSettings
            {
                ToolCallBehavior = ToolCallBehavior.AutoInvokeKernelFunctions,
            };

            var result = await chatService.GetChatMessageContentAsync(
                _sessionHistory, settings, kernel, cancellationToken).ConfigureAwait(false);

            // A reasoning_content entry in the metadata, when present, is shown as thinking text
            // before the reply.
            if (result.Metadata != null &&
                result.Metadata.TryGetValue("reasoning_content", out var rc) &&
                rc != null)
            {
                string thinking = rc.ToString();
                if (!string.IsNullOrEmpty(thinking))
                {
                    ChatUI.UpdateThinkingMessage(thinking);
                }
            }

            // Null content becomes empty, which the retry policies treat as a failed attempt.
            var text = result.Content ?? string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                ChatUI.UpdateMessage(text);
                replyShown = true;

                lock (_historyLock)
                {
                    _sessionHistory.AddAssistantMessage(text);
                    // Trimming follows each append while the lock is held, as TrimSessionHistory
                    // requires.
                    TrimSessionHistory(5);
                }
            }
            return text;
        }
        #endregion
        #region - 历史记录管理 -
        /// <summary>
        /// 取消/异常时从历史末尾删除刚追加的user message(用 Role==User 判断而非 Last() 本身)
        /// </summary>
        private void RemoveLastUserMessage()
        {
            // Scans from the end and removes only the nearest User entry; an empty history, or one
            // with no User entry, is left unchanged.
            lock (_historyLock)
            {
                for (int i = _sessionHistory.Count - 1; i >= 0; i--)
                {
                    if (_sessionHistory[i].Role == AuthorRole.User)
                    {
                        _sessionHistory.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 失败时只删除本轮（最后一条 user message 之后）的 assistant 与 tool 记录，之前轮次的回复保留
        /// </summary>
        private void RemoveLastAssistantMessage()
        {
            lock (_historyLock)
            {
                // Stops at the first User entry from the end, so earlier turns are kept. Removing
                // at i only shifts entries that were already visited: [System, User,
                // Assistant(call), Tool] becomes [System, User]. With no User entry, every
                // Assistant and Tool entry is removed.
                for (int i = _sessionHistory.Count - 1; i >= 0 && _sessionHistory[i].Role != AuthorRole.User; i--)
                {
                    if (_sessionHistory[i].Role == AuthorRole.Assistant || _sessionHistory[i].Role == AuthorRole.Tool)
                    {
                        _sessionHistory.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 历史修剪:保留最近 keepUserTurns 轮的消息，裁掉更以前的老消息,避免超出上下文长度
        /// 按轮截断：统计 User/Assistant 消息数，超过 keepUserTurns*2 时从前往后删除最早的 User/Assistant 消息。
        /// 调用时机:每轮 assistant 消息追加后,持锁操作
        /// </summary>
        private void TrimSessionHistory(int keepUserTurns)
        {
            // User and Assistant entries are counted together, so keepUserTurns 5 gives a budget
            // of 10. With 12 such entries the two oldest are removed. System entries are never
            // removed, so the opening system message always stays; the tool entries of a removed
            // tool call go with it. The caller must hold _historyLock.
            int userCount = 0;
            for (int i = 0; i < _sessionHistory.Count; i++)
            {
                var role = _sessionHistory[i].Role;
                if (role == AuthorRole.User || role == AuthorRole.Assistant) userCount++;
            }
            // The budget counts entries rather than pairs, so tool-call assistant entries use up
            // budget as well.
            int budget = keepUserTurns * 2;
            if (userCount <= budget) return;

            int dropsLeft = userCount - budget;

            // 前向扫描所需删除数：删 User/Assistant 及已删工具调用的 Tool 结果，其它消息保留
            int i2 = 0;
            // Keeps going while drops remain or the current entry is a Tool result. For [System,
            // U1, A1(call), T1, A1', U2, ...] with 2 drops, U1 and A1 are removed, T1 goes because
            // it is a Tool entry, and the loop stops at A1'; System entries are stepped over.
            while (i2 < _sessionHistory.Count && (dropsLeft > 0 || _sessionHistory[i2].Role == AuthorRole.Tool))
            {
                var role = _sessionHistory[i2].Role;
                if (role == AuthorRole.User || role == AuthorRole.Assistant)
                {
                    _sessionHistory.RemoveAt(i2);
                    dropsLeft--;
                }
                else if (role == AuthorRole.Tool) { _sessionHistory.RemoveAt(i2); }
                else { i2++; }
            }
        }
        #endregion
        #region - 界面导出方法 -
        /// <summary>
        /// Each handler goes through InvokeOnUi so the Word calls run on the captured context,
        /// whatever thread raises the event.
        /// </summary>
        private void OnExportBtn_Click(object sender, EventArgs e)
        {
            InvokeOnUi(ExportToDoc);
        }
        private void OnExportImagesBtn_Click(object sender, ExportImagesEventArgs e)
        {
            InvokeOnUi(() => ExportImagesToDocForParam(e));
        }
        private void ExportToDocForChatUI(object sender, ExportImagesEventArgs e)
        {
            InvokeOnUi(() => ExportWebViewImagesToDocForParam(e));
        }
        /// <summary>
        /// 内部图片导出
        /// </summary>
        /// <param name="e">导出事件参数</param>
        private void ExportWebViewImagesToDocForParam(ExportImagesEventArgs e)
        {            
            try
            {
                Microsoft.Office.Interop.Word.Document doc = null;
                try
                {
                    doc = wordApp.ActiveDocument;
                }
                catch { return; }
                if (doc == null) return;
                if (e == null) return;
                List<string> images = e.ImagePathList;
                if (images != null && images.Count > 0)
                {
                    foreach (var path in images)
                    {
                        try
                        {
                            doc.InlineShapes.AddPicture(path, Type.Missing, Type.Missing, Type.Missing);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message,"导出WebView图片到文档");
            }
        }
        /// <summary>
        /// 图片导出到当前文档
        /// </summary>
        /// <param name="e">导出事件参数</param>
        private void ExportImagesToDocForParam(ExportImagesEventArgs e)
        {            
            try
            {
                Microsoft.Office.Interop.Word.Document doc = null;
                try
                {
                    doc = wordApp.ActiveDocument;
                }
                catch { return; }
                if (doc == null) return;
                if (e == null) return;
                List<string> images = e.ImagePathList;
                if (images != null && images.Count > 0)
                {
                    foreach (var path in images)
                    {
                        try
                        {
                            doc.InlineShapes.AddPicture(path, Type.Missing, Type.Missing, Type.Missing);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message,"导出图片到文档");
            }
        }
        /// <summary>
        /// 导出文本内容到文档末尾(实际操作Word)
        /// WebView2 聊天框内容导出-通过剪切板方式
        /// 调用时机:UI线程
        /// </summary>
        private void ExportToDoc()
        {
            try
            {
                Microsoft.Office.Interop.Word.Document doc = null;
                try
                {
                    doc = wordApp.ActiveDocument;
                }
                catch { return; }
                if (doc != null && Clipboard.ContainsText())
                {
                    // Both ends sit at End - 1, just before the final paragraph mark, so the
                    // collapsed range pastes there: with Content.End at 10 the paste goes in at 9.
                    object startOfDocument = doc.Content.End - 1;
                    object endOfDocument = doc.Content.End - 1;
                    doc.Range(ref startOfDocument, ref endOfDocument).Paste();
                }
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message,"导出文本到文档");
            }
        }
        #endregion
    }
}
