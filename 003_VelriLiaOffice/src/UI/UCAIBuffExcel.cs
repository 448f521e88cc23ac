/*
 * Hosts a WPF chat panel inside a Windows Forms control for an Excel add-in and answers each
 * prompt with a chat model that can call Excel tools. A send runs through up to three stages, each
 * retried: the primary kernel, then the backup kernel, then a direct streaming request. The first
 * two stages send the shared _chatHistory, guarded by _chatHistoryLock, to the model.
 * _isGenerating and _generationCts tie a send to the cancel path, which a second click on the same
 * button triggers, and _replyShown tells the click handler whether a reply is already on screen.
 * Export events from the panel insert pictures or paste clipboard text into the workbook,
 * marshalled onto the UI thread captured at construction. Dispose sets _isDisposing first, which
 * stops later marshalled calls, and cancels any running send before the web views are torn down.
 */
using AlreFen;
using AlreFen.UI;
using Microsoft.Office.Interop.Excel;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Utils;
using VelriLia.Office.Utils;
using Office.Utils.Plugins;
using OfficeAI;
using OfficeAI.Chat;
using ChatResult = OfficeAI.Chat.ChatResult;
using Polly;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace VelriLia.Office.UI
{
    /// <summary>
    /// Excel插件AI对话UI（AIBuff版本）
    /// </summary>
    public partial class UCAIBuffExcel : System.Windows.Forms.UserControl
    {
        #region 私有字段

        /// <summary>
        /// Held while this class adds, trims or removes _chatHistory entries, since the send path
        /// continues after ConfigureAwait(false) and may not be on the UI thread when it does so.
        /// </summary>
        private readonly object _chatHistoryLock = new object();
        /// <summary>
        /// Built in the constructor and used by stage one of a send. It stays null if construction
        /// throws before it is assigned, and the click handler then goes straight to stage two.
        /// Dispose sets it to null.
        /// </summary>
        private Kernel _primaryKernel;
        /// <summary>
        /// Used by stage two only when stage one gave no text; a null value skips that stage.
        /// </summary>
        private Kernel _backupKernel;
        /// <summary>
        /// The same instance is passed to the plugins of both kernels, so tool functions the model
        /// invokes get the panel the user sees.
        /// </summary>
        private readonly ChatUI _chatControl;
        /// <summary>
        /// Excel COM object; the export handlers touch it only inside InvokeOnUiThread.
        /// </summary>
        private readonly Microsoft.Office.Interop.Excel.Application _excelApp;
        /// <summary>
        /// Starts with one system message from the constructor, followed by user, assistant and
        /// tool entries. TrimChatHistory runs after each assistant reply is added and cuts the user
        /// and assistant part back to ten entries by default.
        /// </summary>
        private ChatHistory _chatHistory = new ChatHistory();

        /// <summary>
        /// 释放中标记（volatile：Dispose 可能来自不同线程）
        /// </summary>
        private volatile bool _isDisposing = false;

        /// <summary>
        /// 控件创建所在的 UI 线程 SynchronizationContext（用于将调用封送回 UI 线程）
        /// </summary>
        private readonly System.Threading.SynchronizationContext _uiContext;

        /// <summary>
        /// True from the moment a send starts until its finally block or CancelCurrentGeneration
        /// resets it. While it is true, the send button acts as a cancel button.
        /// </summary>
        private volatile bool _isGenerating = false;
        /// <summary>
        /// One source per send. The click handler keeps its own reference in a local and only
        /// cleans up in finally if this field still points to it.
        /// </summary>
        private CancellationTokenSource _generationCts = null;
        /// <summary>
        /// The prompt of the running send, written back into the input box if the user cancels.
        /// </summary>
        private string _cancelledUserInput = null;
        /// <summary>
        /// Reset at the start of every RunWithAutoToolCallsAsync attempt and set once that call has
        /// put reply text on screen. The click handler reads it to avoid showing the reply again.
        /// </summary>
        private volatile bool _replyShown = false;
        private volatile bool _isLoaded = true;

        #endregion

        #region 构造函数和初始化

        /// <summary>
        /// 构造函数
        /// </summary>
        public UCAIBuffExcel(List<PromptTemp> cmds, List<ApplicationData> khubs, Microsoft.Office.Interop.Excel.Application mApp)
        {
            // 捕获创建控件的 UI 线程 SynchronizationContext（在 UI 线程上创建控件可用 Current 或 null）
            _uiContext = System.Threading.SynchronizationContext.Current;

            _excelApp = mApp;

            // Must run before elementHost1.Child is set below, since it is what creates
            // elementHost1.
            InitializeComponent();

            #region 初始化AIBuff ChatUI

            // Read once here, so the kernels keep the endpoints in force at construction. The
            // click handler and GetResponseFromUserAPI read the configuration again on each send.
            var configAI = Static.GetAIModelConfig();

            // Any exception while building the panel or the kernels is only logged. The control is
            // still created, with whichever fields were assigned before the failure.
            try
            {
                // 创建AIBuff的ChatUI控件
                _chatControl = new ChatUI(cmds, khubs);
                // The task returned by Init is not awaited, so construction continues while the
                // panel may still be initialising.
                _chatControl.Init().ConfigureAwait(false);

                // 添加到ElementHost中
                elementHost1.Child = _chatControl;


                // 绑定事件
                _chatControl.SendChatBtn.Click += _sendChatBtn_Click;
                // Each export handler runs its Excel work through InvokeOnUiThread, so it does
                // nothing once disposal has started.
                _chatControl.OnExportBtnClick += (sender, obj) => ExportToDoc();
                _chatControl.OnExportImagesBtnClick += (sender, e) => ExportImagesToDoc(e);
                _chatControl.OnExportWebViewBtnClick += (sender, e) => OnWebView2ExportExcel(e);

                // ServerType 0 uses the company service, authenticated by token and user id. The
                // primary kernel gets the primary URL, the backup kernel the backup one. Any other
                // value points both kernels at the same custom endpoint, so stage two calls that
                // endpoint again.
                if (configAI.ServerType == 0)
                {
                    // The login token serves as the API key, and "v1" is appended directly to the
                    // URL from GetGenUrl without adding a separator.
                    var ep1 = new EndPointOption
                    {
                        Model = "OfficeModel",
                        Key = Static.LocalData.Token,
                        EndPoint = Static.ConnectionManager.GetGenUrl() + "v1"
                    };
                    // Only this branch passes the user id, as a fourth argument after the key.
                    _primaryKernel = Kernel.CreateBuilder().AddOpenAIChatCompletion(ep1.Model, new Uri(ep1.EndPoint), ep1.Key, Static.LocalData.UserId).Build();
                    _primaryKernel.ImportPluginFromObject(new CommonPlugin(_chatControl));
                    // Each kernel gets its own plugin instances. ExcelPlugin is registered under
                    // the name "SysExcelPlugin" and receives the captured UI context along with
                    // the Excel application.
                    _primaryKernel.ImportPluginFromObject(new ExcelPlugin(mApp, _chatControl, _uiContext), "SysExcelPlugin");
                    // Kernel functions run under the Simplified Chinese culture.
                    _primaryKernel.Culture = new System.Globalization.CultureInfo("zh-Hans");

                    var ep2 = new EndPointOption
                    {
                        Model = "OfficeModel",
                        Key = Static.LocalData.Token,
                        EndPoint = Static.ConnectionManager.GetGenBackupUrl() + "v1"
                    };
                    // Same setup as the primary kernel apart from the URL, which comes from
                    // GetGenBackupUrl.
                    _backupKernel = Kernel.CreateBuilder().AddOpenAIChatCompletion(ep2.Model, new Uri(ep2.EndPoint), ep2.Key, Static.LocalData.UserId).Build();
                    _backupKernel.ImportPluginFromObject(new CommonPlugin(_chatControl));
                    _backupKernel.ImportPluginFromObject(new ExcelPlugin(mApp, _chatControl, _uiContext), "SysExcelPlugin");
                    _backupKernel.Culture = new System.Globalization.CultureInfo("zh-Hans");
                }
                else
                {
                    // Trailing slashes are trimmed from the configured URL, so one ending in
                    // "/v1/" is used as ending in "/v1".
                    var ep1 = new EndPointOption
                    {
                        Model = configAI.ModelID,
                        Key = configAI.APIKey,
                        EndPoint = configAI.APIUrl.TrimEnd('/')
                    };
                    // No user id is passed for a custom endpoint, only model, URL and key.
                    _primaryKernel = Kernel.CreateBuilder().AddOpenAIChatCompletion(ep1.Model, new Uri(ep1.EndPoint), ep1.Key).Build();
                    _primaryKernel.ImportPluginFromObject(new CommonPlugin(_chatControl));
                    _primaryKernel.ImportPluginFromObject(new ExcelPlugin(mApp, _chatControl, _uiContext), "SysExcelPlugin");
                    _primaryKernel.Culture = new System.Globalization.CultureInfo("zh-Hans");

                    var ep2 = new EndPointOption
                    {
                        Model = configAI.ModelID,
                        Key = configAI.APIKey,
                        EndPoint = configAI.APIUrl.TrimEnd('/')
                    };
                    _backupKernel = Kernel.CreateBuilder().AddOpenAIChatCompletion(ep2.Model, new Uri(ep2.EndPoint), ep2.Key).Build();
                    _backupKernel.ImportPluginFromObject(new CommonPlugin(_chatControl));
                    _backupKernel.ImportPluginFromObject(new ExcelPlugin(mApp, _chatControl, _uiContext), "SysExcelPlugin");
                    _backupKernel.Culture = new System.Globalization.CultureInfo("zh-Hans");
                }

                // 初始化系统消息
                _chatHistory.AddSystemMessage("你是在Excel或WPS表格中以插件的形式运行的办公智能体,尽量调用加载的工具解决问题,如果缺少要解决的问题的已知条件数据可向用户询问,必要时调用工具获取当前选中单元格相关信息：");

            }
            catch (Exception ex)
            {
                // Only the message text is logged, not the stack trace.
                CommonUtils.LogError(ex.Message, "Excel智能体初始化");
            }
            #endregion

        }

        #endregion

        #region AIBuff事件处理

        /// <summary>
        /// WebView2导出Excel
        /// </summary>
        private void OnWebView2ExportExcel(ExportImagesEventArgs e)
        {
            // Inserts each exported image into the active worksheet at 300 by 300 points. All of
            // them are placed at the top-left corner (0, 0), so several images stack on top of
            // each other. LinkToFile msoFalse with SaveWithDocument msoTrue embeds a copy in the
            // workbook rather than linking to the file.
            InvokeOnUiThread(() =>
            {
                try
                {
                    Worksheet worksheet;
                    try
                    {
                        // The as-cast yields null when the active sheet is not a worksheet, such
                        // as a chart sheet. Any COM exception while reading it ends the export
                        // without a message.
                        worksheet = _excelApp.ActiveSheet as Worksheet;
                    }
                    catch
                    {
                        return;
                    }

                    if (worksheet == null)
                        return;

                    var dataList = e?.ImagePathList;
                    // A null argument or an empty list inserts nothing.
                    if (dataList == null || dataList.Count <= 0)
                        return;

                    foreach (var imagePath in dataList)
                    {
                        try
                        {
                            // Each image has its own try, so a bad path only skips that image. The
                            // failure is written to the console, not to the log.
                            worksheet.Shapes.AddPicture(imagePath,
                                Microsoft.Office.Core.MsoTriState.msoFalse,
                                Microsoft.Office.Core.MsoTriState.msoTrue,
                                0f, 0f, 300f, 300f);
                        }
                        catch (Exception innerEx)
                        {
                            Console.WriteLine(innerEx);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "导出WebView图片到Excel");
                }
            });
        }

        /// <summary>
        /// 导出图片到Excel
        /// </summary>
        private void ExportImagesToDoc(ExportImagesEventArgs e)
        {
            // Same flow as OnWebView2ExportExcel but at 600 by 600 points; these images also all
            // land at (0, 0).
            InvokeOnUiThread(() =>
            {
                try
                {
                    Worksheet worksheet;
                    try
                    {
                        worksheet = _excelApp.ActiveSheet as Worksheet;
                    }
                    catch
                    {
                        return;
                    }
                    if (worksheet == null)
                        return;

                    var dataList = e?.ImagePathList;
                    if (dataList == null || dataList.Count <= 0)
                        return;
                    foreach (var imagePath in dataList)
                    {
                        try
                        {
                            worksheet.Shapes.AddPicture(imagePath,
                                                  Microsoft.Office.Core.MsoTriState.msoFalse,
                                                  Microsoft.Office.Core.MsoTriState.msoTrue,
                                                  0f, 0f, 600f, 600f);
                        }
                        catch (Exception innerEx)
                        {
                            Console.WriteLine(innerEx);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "导出图片到Excel");
                }
            });
        }

        #endregion

        #region 辅助方法和 indirect invoke helper

        // 将任意调用封送到控件创建的 UI 线程
        private void InvokeOnUiThread(Action action)
        {
            // After Dispose starts, the action is dropped without running and without any error
            // reaching the caller.
            if (_isDisposing)
                return;

            // Runs inline when no context was captured or when already on the captured context.
            // Otherwise Send blocks the caller until the UI thread has run the action.
            if (_uiContext == null || System.Threading.SynchronizationContext.Current == _uiContext)
            {
                action();
            }
            else
            {
                // 使用 Send 等待执行完成（避免 COM 调用在异步上下文发生）
                _uiContext.Send(_ => action(), null);
            }
        }

        // 将返回值的调用封送到控件创建的 UI 线程
        private T InvokeOnUiThread<T>(Func<T> func)
        {
            // Returns default(T) without calling func once disposal has started, for example null
            // for a reference type or 0 for int.
            if (_isDisposing)
                return default(T);

            if (_uiContext == null || System.Threading.SynchronizationContext.Current == _uiContext)
            {
                return func();
            }
            else
            {
                T result = default(T);
                Exception caught = null;
                // The exception is caught inside the delegate and rethrown on the calling thread
                // after Send returns, so the caller sees func's own exception.
                _uiContext.Send(_ =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception ex)
                    {
                        caught = ex;
                    }
                }, null);

                if (caught != null)
                    throw caught;

                return result;
            }
        }

        /// <summary>
        /// 安全释放和取消逻辑（避免在主流程或窗口关闭时抛出异常）
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Makes a second Dispose call a no-op, which also means base.Dispose runs only once.
            if (_isDisposing)
                return;

            // 标记正在释放，阻止后续 InvokeOnUiThread 的执行
            _isDisposing = true;

            // 停止并释放生成 CancellationTokenSource
            _isGenerating = false;
            // Cancel and Dispose each have their own try, so a failure in Cancel does not stop the
            // source from being disposed. Cancelling makes a running send stop at its next
            // cancellation check.
            try
            {
                _generationCts?.Cancel();
            }
            catch { }
            try
            {
                _generationCts?.Dispose();
            }
            catch { }
            // With the field null, the running send's finally block no longer matches its own
            // source and leaves the UI alone.
            _generationCts = null;

            if (disposing)
            {
                // The WebView teardown and the designer components are handled only on the managed
                // path; the kernel references below are cleared on both paths.
                _isLoaded = false;

                // 清理资源
                DisposeWebView2IfAny();
                components?.Dispose();
            }
            _primaryKernel = null;
            _backupKernel = null;
            base.Dispose(disposing);
        }

        public void DisposeWebView2IfAny()
        {
            // The hosted child is the chat panel. WebView controls inside it are torn down on the
            // WPF dispatcher thread, and Invoke blocks until that is done.
            var host = elementHost1?.Child;
            if (host == null) return;

            if (host.Dispatcher.CheckAccess())
            {
                DisposeWebViewRecursive(host);
            }
            else
            {
                host.Dispatcher.Invoke(() => DisposeWebViewRecursive(host));
            }
        }

        /// <summary>
        /// Depth-first walk of the visual tree that calls DisposeWebViewForHost on each
        /// CustomWebControl it finds and still descends into it. Because each recursive call has
        /// its own try, a failure inside one child's subtree is swallowed there and the walk goes
        /// on with the next sibling. A failure at this level stops the remaining siblings of this
        /// node.
        /// </summary>
        private static void DisposeWebViewRecursive(DependencyObject node)
        {
            try
            {
                if (node == null) return;

                int count = VisualTreeHelper.GetChildrenCount(node);
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(node, i);

                    if (child is CustomWebControl cwc)
                        cwc.DisposeWebViewForHost();

                    DisposeWebViewRecursive(child);
                }
            }
            catch
            {
                // 忽略释放错误
            }
        }

        /// <summary>
        /// 导出文本到Excel
        /// </summary>
        private void ExportToDoc()
        {
            // Pastes the clipboard text into the current selection with the ribbon Paste command,
            // but only when the selection is a Range and the clipboard holds text. Otherwise
            // nothing happens.
            InvokeOnUiThread(() =>
            {
                try
                {
                    Microsoft.Office.Interop.Excel.Range cell = null;
                    try
                    {
                        // A selected shape or chart gives null here.
                        cell = _excelApp.Selection as Microsoft.Office.Interop.Excel.Range;
                    }
                    catch
                    {
                        return;
                    }

                    if (cell != null && System.Windows.Clipboard.ContainsText())
                    {
                        // Excel events are switched off around the paste so workbook event
                        // handlers do not run for it. The catch below switches them back on if the
                        // paste throws.
                        _excelApp.EnableEvents = false;
                        // Selecting the range again makes it the target of the Paste command.
                        cell.Select();
                        _excelApp.CommandBars.ExecuteMso("Paste");
                        _excelApp.EnableEvents = true;
                    }
                }
                catch (Exception ex)
                {
                    try { _excelApp.EnableEvents = true; } catch { }
                    CommonUtils.LogError(ex.Message, "导出文本到Excel");
                }
            });
        }

        #endregion

        #region AI智能调用逻辑

        /// <summary>
        /// 固有智能体调用：自动执行工具调用并生成最终回复
        /// </summary>
        public async Task<string> RunWithAutoToolCallsAsync(string userMessage, Kernel kernel, CancellationToken cancellationToken = default)
        {
            // During disposal this returns an empty string, which the click handler's retry policy
            // counts as a failure like any other empty reply.
            if (_isDisposing)
                return string.Empty;

            // 重置回复已显示标志
            _replyShown = false;

            // Throws when the kernel has no chat completion service registered.
            var chatService = kernel.GetRequiredService<IChatCompletionService>();
            // With AutoInvokeKernelFunctions, the connector runs the plugin functions the model
            // asks for and sends their results back until the model answers with text. The tool
            // call and result entries are written into _chatHistory during this call, which is why
            // the removal and trim helpers deal with Tool entries.
            var openAIPromptExecutionSettings = new OpenAIPromptExecutionSettings
            {
                ToolCallBehavior = ToolCallBehavior.AutoInvokeKernelFunctions
            };

            var response = await chatService.GetChatMessageContentAsync(_chatHistory, openAIPromptExecutionSettings, kernel, cancellationToken).ConfigureAwait(false);

            #region 处理深度思考模型的返回结果

            // Reasoning models return their thinking under the "reasoning_content" metadata key.
            // When it is present and non-empty, it goes to the thinking box, separate from the
            // reply.
            if (response.Metadata != null && response.Metadata.TryGetValue("reasoning_content", out var reasoningValue) && reasoningValue != null)
            {
                var reasoningText = reasoningValue.ToString();
                if (!string.IsNullOrEmpty(reasoningText))
                {
                    // 更新思考消息框
                    _chatControl.UpdateThinkingMessage(reasoningText);
                }
            }
            #endregion

            // A null content is treated as empty, and an empty return makes the retry policy try
            // again.
            var responseText = response.Content ?? string.Empty;
            if (!string.IsNullOrEmpty(responseText))
            {
                #region 处理普通模型的返回结果
                // Showing the text here and setting _replyShown stops the click handler from
                // adding the same reply a second time.
                _chatControl.UpdateMessage(responseText);
                _replyShown = true;

                // The final reply is added only when non-empty, and the history is then trimmed
                // under the same lock.
                lock (_chatHistoryLock)
                {
                    _chatHistory.AddAssistantMessage(responseText);
                    TrimChatHistory();
                }
                #endregion
            }

            return responseText;
        }

        /// <summary>
        /// 如果发生报错就删除用户记录
        /// </summary>
        private void RemoveLastUserMessage()
        {
            // Searches from the end and removes only the newest User entry; entries after it stay.
            // An empty history, or one without user entries, is left unchanged.
            lock (_chatHistoryLock)
            {
                for (int i = _chatHistory.Count - 1; i >= 0; i--)
                {
                    if (_chatHistory[i].Role == AuthorRole.User)
                    {
                        _chatHistory.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 删除本轮（最后一条用户消息之后）的智能体回复及工具记录
        /// </summary>
        private void RemoveLastAssistantMessage()
        {
            // Walks back from the end and stops at the newest User entry, removing Assistant and
            // Tool entries on the way and keeping any System entry. Removing at i only shifts
            // entries already visited, so the descending index stays valid. With no User entry,
            // the whole history is scanned.
            lock (_chatHistoryLock)
            {
                for (int i = _chatHistory.Count - 1; i >= 0 && _chatHistory[i].Role != AuthorRole.User; i--)
                {
                    if (_chatHistory[i].Role == AuthorRole.Assistant || _chatHistory[i].Role == AuthorRole.Tool)
                    {
                        _chatHistory.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps at most maxDialogTurns*2 user and assistant messages and drops the oldest first.
        /// System messages are passed over and never removed; the tool results of a removed tool
        /// call go with it. With the default of 5 and 13 counted messages, the first 3 are removed
        /// and 10 remain. Callers hold _chatHistoryLock while this runs.
        /// </summary>
        private void TrimChatHistory(int maxDialogTurns = 5)
        {
            // Only User and Assistant entries count; Tool and System entries do not.
            int dialogCount = 0;

            // 从头遍历，统计完整对话数量（User + Assistant）
            for (int i = 0; i < _chatHistory.Count; i++)
            {
                var role = _chatHistory[i].Role;
                if (role == AuthorRole.User || role == AuthorRole.Assistant)
                    dialogCount++;
            }

            // With the default of 5, this is 10.
            var maxMessageCount = maxDialogTurns * 2;
            if (dialogCount <= maxMessageCount)
                return;

            // 计算需要删除的消息数量
            var needRemoveCount = dialogCount - maxMessageCount;

            // 从头部开始删除
            int index = 0;

            // The loop keeps going after needRemoveCount reaches 0 while the entry at the front is
            // a Tool result. Example: [System, User, Assistant(tool call), Tool, Assistant, ...]
            // with 2 to remove. Index 0 is System, so index moves to 1. User and Assistant are
            // then removed. The Tool entry now at index 1 is removed even though the count is 0,
            // and the loop stops at the next Assistant.
            while (index < _chatHistory.Count && (needRemoveCount > 0 || _chatHistory[index].Role == AuthorRole.Tool))
            {
                var role = _chatHistory[index].Role;

                if (role == AuthorRole.User || role == AuthorRole.Assistant)
                {
                    _chatHistory.RemoveAt(index);
                    needRemoveCount--;
                }
                else if (role == AuthorRole.Tool)
                {
                    //已删除的工具调用的结果随之删除
                    _chatHistory.RemoveAt(index);
                }
                else
                {
                    //系统消息永远不删除
                    index++;
                }
            }
        }
        /// <summary>
        /// 发送消息按钮点击事件
        /// </summary>
        private async void _sendChatBtn_Click(object sender, RoutedEventArgs e)
        {
            // 创建带重试策略的异步重试策略
            var retryPolicy = Policy<string>
                        .Handle<Exception>(ex => !(ex is CustomException) && !(ex.InnerException is CustomException))
                        .OrResult(res => string.IsNullOrEmpty(res))
                        .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));

            // Checked after the retry policy is built but before any UI change.
            if (_isDisposing)
                return;

            // 如果正在生成，则点击此按钮视为"取消当前生成"
            if (_isGenerating)
            {
                // A click while generating cancels the running send instead of starting a new one.
                CancelCurrentGeneration();
                return;
            }

            // 获取用户消息
            string userInput = _chatControl.InputChatText.Text.Trim();

            #region 检查大模型和上下文是否合法
            // A prompt that VerifyPrompt rejects is dropped here without touching history or UI.
            if (!Helper.VerifyPrompt(userInput))
                return;

            var cofAI = Static.GetAIModelConfig();
            // Only the service behind ServerType 0 is checked for quota. A failed check shows the
            // license form and logs the attempt, and nothing is added to the history.
            if (cofAI.ServerType == 0)//如果是使用的是专用API大模型，则检查授权额度
            {
                bool verifyRes = await InfoUtils.VerifyUserRetry(false, false, 8); //检验一次是否可用
                if (!verifyRes)
                {
                    //如果不可用，调出次数耗尽窗体
                    UIUtils.ShowActiveForm(Static.License, UIStyle.Blue, false);
                    CommonUtils.LogError("每日次数限制", $"Excel智能命令行-{userInput}"); //记录日志
                    return;
                }
            }
            #endregion

            // Kept so CancelCurrentGeneration can put the prompt back into the input box.
            _cancelledUserInput = userInput;
            _chatControl.AddUserMessage(userInput);
            _chatControl.SetLoadingStatus(true);

            // 创建新的取消令牌并切换到"生成中"模式
            var cts = _generationCts = new CancellationTokenSource();
            _isGenerating = true;
            _chatControl.SetSendButtonGeneratingMode(true);

            try
            {
                #region 调用AI生成回复，带重试策略

                string response = null;
                //一、优先使用初始配置智能体
                if (response == null || response == string.Empty)
                {
                    lock (_chatHistoryLock)
                    {
                        // The user message is added once, and stage two reuses the same entry.
                        // Cancellation removes it again. Other failures remove only this round's
                        // assistant messages.
                        _chatHistory.AddUserMessage(userInput);
                    }

                    try
                    {
                        // retryPolicy handles any exception except a CustomException, directly or
                        // as inner exception, and also a null or empty result. It retries twice,
                        // after 2 and then 4 seconds (2^1, 2^2), so a stage makes up to three
                        // attempts. A null _primaryKernel leaves response null and stage two runs.
                        response = _primaryKernel == null ? null : await retryPolicy.ExecuteAsync(
                        async ct =>
                        {
                            ct.ThrowIfCancellationRequested();
                            return await RunWithAutoToolCallsAsync(userInput, _primaryKernel, ct).ConfigureAwait(false);
                        },
                        cts.Token
                        );
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        // CancelCurrentGeneration has already removed the user message.
                        return;
                    }
                    catch (Exception ex)
                    {
                        // After the retries fail, this round's assistant and tool entries are
                        // dropped while the user entry stays for stage two.
                        CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex, 0), userInput);
                        RemoveLastAssistantMessage();
                    }
                }

                //二、备用模型调用
                if (string.IsNullOrEmpty(response) && _backupKernel != null)
                {
                    try
                    {
                        response = await retryPolicy.ExecuteAsync(
                        async ct =>
                        {
                            ct.ThrowIfCancellationRequested();
                            return await RunWithAutoToolCallsAsync(userInput, _backupKernel, ct).ConfigureAwait(false);
                        },
                        cts.Token
                        );
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        // CancelCurrentGeneration has already removed the user message.
                        return;
                    }
                    catch (Exception ex)
                    {
                        CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex, 0), userInput);
                        RemoveLastAssistantMessage();
                    }
                }

                //三、如果这两个都不行，直接API调用
                if (string.IsNullOrEmpty(response))
                {
                    try
                    {
                        // Unlike retryPolicy, this policy ignores the result and retries only on
                        // exceptions other than CustomException, again after 2 and 4 seconds.
                        var retryPolicyApi = Policy
                            .Handle<Exception>(ex => !(ex is CustomException) && !(ex.InnerException is CustomException))
                            .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
                        // Stage three sends just the current prompt, not _chatHistory, and its
                        // reply streams straight into the panel. Any OperationCanceledException is
                        // swallowed without a return, so the method goes on with response still
                        // null.
                        await retryPolicyApi.ExecuteAsync(
                         async ct =>
                         {
                             ct.ThrowIfCancellationRequested();
                             await GetResponseFromUserAPI(userInput, ct).ConfigureAwait(false);
                         },
                         cts.Token
                         );
                    }
                    catch (OperationCanceledException)
                    {
                        // 静默处理取消
                    }
                    catch (Exception ex)
                    {
                        // Logs only the message and shows the generic failure notice.
                        CommonUtils.LogError(ex.Message, $"生成问答-{userInput}");
                        _chatControl.AddSystemMessage(MsgType.SysError, Strings.ProcessFailed);
                    }
                }
                // _replyShown is true only when RunWithAutoToolCallsAsync has already shown
                // the reply, so this avoids showing it twice. Stage three never assigns response,
                // so text streamed there is not shown a second time here.
                if (!_replyShown)
                {
                    // With response null or empty, as after stage three, UpdateAssistantResponse
                    // shows nothing.
                    UpdateAssistantResponse(response);
                }
                response = null;
                #endregion
            }
            catch (Exception ex)
            {
                // Reached for failures outside the stage catches, such as an exception from
                // UpdateAssistantResponse.
                _chatControl.AddSystemMessage(MsgType.SysError, Strings.ProcessFailed);
                CommonUtils.LogError(CommonUtils.GetNestedExceptionMessages(ex, 0), $"Excel智能命令行-{userInput}");
            }
            finally
            {
                // After a cancel, which has reset all this already, _generationCts is null or
                // belongs to a newer send, and is left alone.
                if (_generationCts == cts)
                {
                    // 恢复界面
                    _isGenerating = false;
                    // Resets the panel to its idle state only when this send still owns
                    // _generationCts.
                    _chatControl.SetLoadingStatus(false);
                    _chatControl.SetSendButtonGeneratingMode(false);

                    // 清理取消上下文记录
                    _cancelledUserInput = null;

                    // 释放取消令牌并置空
                    try
                    {
                        // Disposed here because no cancel took place; after a cancel,
                        // CancelCurrentGeneration has already disposed the source.
                        _generationCts?.Dispose();
                    }
                    catch { }
                    _generationCts = null;
                }
            }
        }

        /// <summary>
        /// 取消当前生成（立即取消请求并恢复输入）
        /// </summary>
        private void CancelCurrentGeneration()
        {
            // A no-op unless a send is running, so a stray call cannot change the UI state.
            if (!_isGenerating)
                return;

            // 请求取消当前正在进行的生成任务
            try
            {
                // Cancelling first makes the awaiting send stop. The steps below then restore the
                // UI at once, without waiting for it.
                _generationCts?.Cancel();
            }
            catch { }

            // 把被取消的用户输入恢复到输入框
            if (!string.IsNullOrEmpty(_cancelledUserInput))
            {
                // A null or empty saved prompt leaves the input box as it is.
                _chatControl.InputChatText.Text = _cancelledUserInput;
            }

            // 移除最后一条用户消息（避免显示已取消的消息）
            _chatControl.RemoveLastUserMessage();
            // Removes the newest User entry from the history as well as the bubble from the panel.
            RemoveLastUserMessage();

            // 恢复界面状态
            _isGenerating = false;
            _chatControl.SetLoadingStatus(false);
            _chatControl.SetSendButtonGeneratingMode(false);
            _cancelledUserInput = null;
            try
            {
                // Disposing and clearing the field makes the cancelled send's finally see a
                // different source and skip its own cleanup.
                _generationCts?.Dispose();
            }
            catch { }
            _generationCts = null;
        }

        /// <summary>
        /// 显示助手回复
        /// </summary>
        private void UpdateAssistantResponse(string response)
        {
            // A null or empty reply shows nothing.
            if (string.IsNullOrEmpty(response))
                return;

            //错误返回
            if (response.ToLower().StartsWith("false"))
            {
                // A reply whose lower-cased text starts with "false", for example "False, no
                // range", becomes the generic failure notice.
                _chatControl.AddSystemMessage(MsgType.SysError, Strings.ProcessFailed);
            }
            else if (response.ToLower().StartsWith("true"))
            {
                // A reply starting with "true" in any case is replaced by this fixed completion
                // text rather than shown.
                var chatMessage = new AlreFen.ChatMessage
                {
                    Role = RoleType.Assistant,
                    MsgType = MsgType.AssisText,
                    Content = "执行完成"
                };
                _chatControl.AddAssistantMessage(chatMessage);
            }
            else
            {
                // Any other reply is shown verbatim as an assistant message.
                var chatMessage = new AlreFen.ChatMessage
                {
                    Role = RoleType.Assistant,
                    MsgType = MsgType.AssisText,
                    Content = response
                };
                _chatControl.AddAssistantMessage(chatMessage);
            }
        }

        /// <summary>
        /// 专用API流式处理
        /// </summary>
        private async Task GetResponseFromUserAPI(string text, CancellationToken cancellationToken)
        {
            // The request payload carries version, user name, token, IP and MAC along with the
            // wrapped prompt. Its ToString becomes the system message and its Prompt the user
            // message.
            var data = new VelriLia.Common.RequestData(
                   Static.VerNO,
                   Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac,
                   $"你现在是在Excel或WPS表格中以插件的形式运行，用户问题如下：{text}");

            var chatRequest = new ChatRequest();
            var system_msg = data.ToString();
            // Only these two messages are sent, so earlier turns in _chatHistory do not reach the
            // model in this stage.
            chatRequest.Messages = new[]
            {
                new OfficeAI.Chat.ChatMessage(ChatMessageRole.System, system_msg),
                new OfficeAI.Chat.ChatMessage(ChatMessageRole.User, data.Prompt)
            };

            var ai = Static.GetAIModelConfig();

            OfficeAIAPI officeAIAPI = null;
            // ServerType 0 streams from the service's "StreamCommand" URL with the token as key
            // and model "glm". Otherwise "/chat/completions" is appended to the configured URL
            // after trailing slashes are trimmed, and the configured model and key are used.
            if (ai.ServerType == 0)
            {
                chatRequest.Model = "glm";
                officeAIAPI = new OfficeAIAPI(Static.LocalData.Token);
                officeAIAPI.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamCommand";
            }
            else
            {
                chatRequest.Model = ai.ModelID;
                officeAIAPI = new OfficeAIAPI(ai.APIKey);
                officeAIAPI.ApiUrlFormat = ai.APIUrl.TrimEnd('/') + "/chat/completions";
            }

            var response = "";
            // Called for each streamed chunk. Thinking text goes to the thinking box, and
            // Helper.ExtractChatContent updates response by ref and returns the text handed to
            // UpdateMessage.
            async void ContentReceived(ChatResult res)
            {
                // 处理深度思考内容
                var deepThinkingContent = Helper.GetThinkingText(res);
                if (!string.IsNullOrEmpty(deepThinkingContent))
                {
                    _chatControl.UpdateThinkingMessage(deepThinkingContent);
                }
                // 处理普通回复内容
                _chatControl.UpdateMessage(Helper.ExtractChatContent(res, ref response));
            }

            // response is passed by ref to Helper.ExtractChatContent on every chunk. The value it
            // holds after the stream ends is what gets stored in the history.
            await officeAIAPI.Chat.StreamChatAsync(chatRequest, ContentReceived, cancellationToken);

            // An empty final reply adds nothing to the history; the user entry added by the click
            // handler stays either way.
            if (!string.IsNullOrEmpty(response))
            {
                //将回复加入历史会话
                lock (_chatHistoryLock)
                {
                    _chatHistory.AddAssistantMessage(response);
                    TrimChatHistory();
                }
            }
        }

        #endregion

        #region UI 初始化相关代码
        /// <summary>
        /// 由设计器提供
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Hosts the WPF chat panel; InitializeComponent creates it and docks it to fill the
        /// control.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;

        /// <summary>
        /// 设计器生成的代码
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(617, 857);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // UCAIBuffExcel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "UCAIBuffExcel";
            this.Size = new System.Drawing.Size(617, 857);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
