/*
 * Exposes Word editing operations as Semantic Kernel functions that a chat agent can call: reading
 * the selection, document statistics and outline, drawing a mind map, changing the background,
 * punctuation, images, fonts and layout, and adding paragraphs, text and tables. Every method that
 * reaches the Word COM object model passes its work through InvokeInThread, so it runs on the
 * thread of the captured synchronization context. Most operations start from ActiveDocument, log
 * failures through CommonUtils.LogError and report back with a bool or a Chinese status string
 * instead of throwing. GenerateMindMap first asks a model for a markdown outline, then builds a
 * SmartArt tree from the parsed result.
 */
using AlreFen.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.SemanticKernel;
using Microsoft.Win32;
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Utils;
using Word = Microsoft.Office.Interop.Word;
using Office.Common;


namespace Office.Utils.Plugins
{
    /// <summary>
    /// Holds one Word application, a chat UI and a model configuration for its whole lifetime. The
    /// Word calls in each public method run synchronously on the context thread, even when the
    /// method is declared async. The async methods wrap that synchronous result in Task.FromResult.
    /// </summary>
    public sealed class WordPlugin
    {

        /// <summary>
        /// Chinese punctuation marks, paired by index with englishPunctuation. ConvertPunctuation
        /// replaces entry i of one array with entry i of the other, so both arrays must stay the
        /// same length and in the same order. "……" and "——" come before the single "。" and "—" that
        /// they contain. With that order, a double dash becomes one "-" instead of two.
        /// </summary>
        private static string[] chinesePunctuation = new[]
        {
            "，", "……", "。", "！", "？", "；", "：", "“", "”", "‘", "’", "（", "）", "【", "】", "《", "》", "——", "—", "·", "、"
        };

        /// <summary>
        /// English counterparts of chinesePunctuation, matched by position. For example, index 0
        /// maps "," to "，". "..." is placed before "." so that converting to Chinese turns an
        /// ellipsis into "……" rather than three "。". Several Chinese marks share one English mark
        /// here, such as both curly double quotes becoming '"'.
        /// </summary>
        private static string[] englishPunctuation = new[]
        {
            ",", "...", ".", "!", "?", ";", ":", "\"", "\"", "'", "'", "(", ")", "[", "]", "<", ">", "-", "-", ".", ","
        };

        private readonly Word.Application _wordApp;
        /// <summary>
        /// Kept from construction; none of the shown methods read it.
        /// </summary>
        private readonly ChatUI _chatUI;
        /// <summary>
        /// Loaded once in the constructor. GenerateMindMap reads ServerType, ModelID, APIKey and
        /// APIUrl from it to pick and address the model backend.
        /// </summary>
        private readonly AIModelConfig _modelConfig;
        /// <summary>
        /// The context whose thread owns the Word calls. When it is null, InvokeInThread runs
        /// delegates directly on whichever thread calls it.
        /// </summary>
        private readonly SynchronizationContext _syncContext;
        /// <summary>
        ///     WordPlugin初始化
        /// </summary>
        /// <param name="chatUI"></param>
        public WordPlugin(Word.Application wordApp, ChatUI chatUI): this(wordApp, chatUI, SynchronizationContext.Current)
        {
        }

        /// <summary>
        /// Assigns every field. The two-argument overload passes SynchronizationContext.Current, so
        /// building the plugin on the UI thread binds all later Word calls to that thread.
        /// </summary>
        public WordPlugin(Word.Application wordApp, ChatUI chatUI, SynchronizationContext syncContext)
        {
            _wordApp = wordApp;
            _chatUI = chatUI;
            // The configuration is read here only once. Changes made to it later are not seen by
            // this instance.
            _modelConfig = Static.GetAIModelConfig(false);
            _syncContext = syncContext;
        }

        /// <summary>
        /// 方法调用，在同步上下文所在线程中执行
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="c"></param>
        private T InvokeInThread<T>(Func<T> c)
        {
            // 如果是在UI线程，直接执行
            if (_syncContext == null || SynchronizationContext.Current == _syncContext)
            {
                // Already on the target context, or there is no context to marshal to, so the
                // delegate runs inline. This also lets nested calls work: GenerateMindMap calls
                // GetSmartArtTop from inside its own InvokeInThread delegate.
                return c();
            }

            // These locals are captured by the callback below, which runs on the context thread
            // and writes into them.
            T result = default(T);
            Exception exception = null;

            // 创建回调方法
            SendOrPostCallback callback = _ =>
            {
                try
                {
                    // Send blocks until the callback has finished, so result is set before this
                    // method reads it after the Send call.
                    result = c();
                }
                catch (Exception ex)
                {
                    // The exception is caught on the context thread and carried back, so it is
                    // raised on the calling thread instead of inside the context's dispatcher.
                    exception = ex;
                }
            };

            // 在UI线程同步执行
            _syncContext.Send(callback, null);

            // 如果有异常，重新抛出
            if (exception != null)
            {
                // Rethrowing here makes a failure inside c surface to the caller just as it would
                // from a direct call.
                throw exception;
            }

            // Holds default(T) only if c did not assign it, which cannot happen without an
            // exception being stored first.
            return result;
        }
        /// <summary>
        /// 方法调用，在同步上下文所在线程中执行
        /// </summary>
        /// <param name="c"></param>
        private void InvokeInThread(Action c)
        {
            // Adapts an Action to the generic overload by returning a dummy null, so both
            // overloads share one marshalling path and the same exception rules.
            InvokeInThread<object>(() => {
                    c();
                    return null;
                });
        }

        #region Word撤回机制

        /// <summary>
        /// Wrap Action as one record。任何可能对文档内容产生修改的操作都需要使用本方法包裹。
        /// </summary>
        /// <param name="action"></param>
        private void WrapActionAsOneRecord(Action action)
        {
            // Declared outside the try so that finally can end the record when it was opened, and
            // skip ending it when fetching UndoRecord itself failed.
            Word.UndoRecord undoRecord = null;
            try
            {
                undoRecord = _wordApp.ActiveDocument.Application.UndoRecord;
                // The record is named after the delegate's method name, or after this method when
                // action is null. Every document change made before EndCustomRecord is grouped
                // under that one undo entry.
                undoRecord.StartCustomRecord(action?.Method.Name ?? nameof(WrapActionAsOneRecord));
                action?.Invoke();
            }
            catch(Exception ex)
            {
                CommonUtils.LogError(ex.Message, nameof(WrapActionAsOneRecord));
                throw;
            }
            finally
            {
                // Ending the record in finally keeps it closed even when the action throws. Errors
                // are logged and rethrown, so callers can tell failure from success.
                undoRecord?.EndCustomRecord();
            }
        }

        #endregion

        private bool ContainsBlankChar(string text)
        {
            if (text == null)
            {
                return false;
            }

            // Matches a full-width ideographic space or an ordinary space anywhere in the text.
            // RemoveBlankCharInner passes one character at a time, so here it effectively tests
            // that single character.
            return Regex.IsMatch(text, @"[　 ]");
        }

        /// <summary>
        /// 是否有选择文字
        /// </summary>
        /// <returns></returns>
        public bool IsSelectionEmpty()
        {
            // The selection is empty exactly when its range is collapsed. For example, a caret at
            // position 42 gives Start = End = 42 and returns true.
            return InvokeInThread(() => {
                    var end = _wordApp.Application.Selection.Range.End;
                    var start = _wordApp.Application.Selection.Range.Start;
                    return end == start;
                });
        }

        /// <summary>
        /// 按名称获取SmartArt布局
        /// </summary>
        /// <param name="layoutName"></param>
        /// <returns></returns>
        private Microsoft.Office.Core.SmartArtLayout GetSmartArtLayout(string layoutName)
        {
            return InvokeInThread(() =>
            {
                // The name comparison ignores case and returns the first layout found, or null
                // when no installed layout has that name. Callers pass the layout's display name
                // as Word reports it.
                return _wordApp.SmartArtLayouts.Cast<Microsoft.Office.Core.SmartArtLayout>().FirstOrDefault(layout => string.Equals(layout.Name, layoutName, StringComparison.OrdinalIgnoreCase));
            });
        }

        private void GenerateSmartArtMindMap(Theme theme, Microsoft.Office.Core.SmartArtNode rootNode)
        {
            // Any null in the chain ends the recursion. A theme with no SubThemes is a leaf node.
            if(theme is null || theme.SubThemes is null || rootNode is null)
            {
                return;
            }
            foreach(var subTheme in theme.SubThemes)
            {
                // Each sub-theme becomes a new node below the current node, so the SmartArt
                // nesting mirrors the Theme tree depth for depth.
                var childNode = rootNode.AddNode(Microsoft.Office.Core.MsoSmartArtNodePosition.msoSmartArtNodeBelow, Microsoft.Office.Core.MsoSmartArtNodeType.msoSmartArtNodeTypeDefault);
                childNode.TextFrame2.TextRange.Text = subTheme.ThemeName;
                // Depth-first: a child's whole subtree is built before its next sibling is added.
                GenerateSmartArtMindMap(subTheme, childNode);
            }
        }

        /// <summary>
        /// 获取SmartArt的顶端位置
        /// </summary>
        /// <returns></returns>
        private int GetSmartArtTop()
        {
            return InvokeInThread(() =>
            {
                var paragraphRange = _wordApp.Selection.Range.Paragraphs[1].Range;
                // Takes the first paragraph of the selection and its vertical position on the page
                // in points, then moves the shape 50 points higher. The result is truncated to
                // int. A paragraph at 310.5 points gives 260.
                return (int)paragraphRange.Information[Word.WdInformation.wdVerticalPositionRelativeToPage] - 50;
            });
        }

        /// <summary>
        ///     应用Word样式
        /// </summary>
        /// <param name="styleId">样式Id</param>
        public void ApplyStyleToDoc(string styleId)
        {
            // The style manager is created and its configuration loaded on the context thread. The
            // style is then applied inside one undo record, so a single undo reverts the whole
            // restyle.
            InvokeInThread(() =>
            {
                WordStyleManager styleManager = new WordStyleManager();
                styleManager.GetStyleConfig();
                WrapActionAsOneRecord(() =>
                {
                    styleManager.ApplyStyleToDocInner(_wordApp, styleId);
                });
            });
        }

        /// <summary>
        /// 获取Word选中文本
        /// </summary>
        [KernelFunction, Description("获取Word选中文本、读取Word选中文字、获取当前选区内容。获取用户在Word文档中当前选中的文本内容，当选区为空时自动获取整个文档内容。当用户提到'选中的文字'、'这段内容'、'当前文本'时应优先调用此方法获取文本后再进行处理。例如：用户说'帮我润色选中的文字'时先调用此方法获取文本")]
        public async Task<string> GetSelectionText()
        {
            // InvokeInThread runs synchronously and its string is wrapped in a completed task. The
            // await does not move the Word work off the context thread.
            return await Task.FromResult(InvokeInThread(() =>
            {
                var selectionText = "";
                try
                {
                        if(_wordApp != null)
                        {
                            // Falls back to selecting the whole document when no document is open,
                            // the selection is missing, or the selected text is at most one
                            // character. A bare caret usually yields just one character, so it
                            // counts as no selection.
                            if (_wordApp.Application?.Documents?.Count == 0 || _wordApp.Application?.Selection is null || _wordApp.Application?.Selection.Text.Length <= 1)
                            {
                                // Selecting the full content changes the user's visible selection
                                // in Word, not only the text that is returned.
                                _wordApp.Application?.ActiveDocument.Content.Select();
                            }
                        }
                        selectionText = _wordApp.Application?.Selection?.Text;
                        // After the fallback, a result of length one or less means the document
                        // itself is effectively empty.
                        if(selectionText.Length <= 1)
                        {
                            // Logged by the catch below and rethrown, so the caller gets the
                            // prompt instead of empty text.
                            throw new CustomException("请在Word文档中框选文本或智能体对话框中输入内容");
                        }
                }
                catch (Exception e)
                {
                    // This specific COM error code in the message triggers a user-facing message
                    // box about a component conflict. A fixed Chinese "no text obtained" string is
                    // returned instead of an exception.
                    if (e.Message.Contains("HRESULT:0x80029C4A"))
                    {
                        System.Windows.MessageBox.Show(@"微软Office与WPS组件冲突，请在WPS中使用或卸载WPS后使用");
                        return "没有获取到任何文本";
                    }
                    CommonUtils.LogError(e.Message, "获取Word选中文本");
                    // Only CustomException reaches the caller; any other error is logged and
                    // swallowed. In that case the method returns whatever selectionText held when
                    // the error happened.
                    if (e is CustomException) throw;
                }

                // On success this is the raw Word selection text, which can include paragraph
                // marks such as '\r'.
                return selectionText;
            }));
        }

        /// <summary>
        /// 生成思维导图
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [KernelFunction, Description("生成思维导图、画思维导图、创建脑图。根据给定的主题或内容生成思维导图，适用于梳理思路、展示知识框架、呈现层级关系。例如：'帮我生成一个思维导图'、'画一个人工智能的脑图'、'创建项目管理框架图'")]
        public async Task<bool> GenerateMindMap([Description("生成思维导图的主题或内容，例如：人工智能技术体系、项目管理流程、市场营销策略")]string str)
        {
            // Stays false unless the SmartArt is fully built. Any failure along the way returns
            // false, logged rather than thrown.
            bool res = false;
            try
            {
                string msg = "";
                // ServerType 0 goes through the product's own retrying request helper. Any other
                // value calls a chat-completions endpoint directly with the configured model and
                // key.
                if (_modelConfig.ServerType == 0)
                {
                    // The prompt text goes in as the request content, together with the user
                    // identity from Static.LocalData and fixed generation parameters.
                    // ConfigureAwait(false) means the rest of the method may resume on a pool
                    // thread. That is why the drawing step is marshalled through InvokeInThread.
                    msg = await CommonUtils.GenerateAutoRetry(new RequestData(Static.VerNO,
                        Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac,
                        str, 3000, 0.4, 0.1, 0.1, 1, ""), "GptSWDT", 30).ConfigureAwait(false);
                }
                else
                {
                    // The system message asks for a markdown outline, using '#' depth for
                    // hierarchy and at most five items per level, which is the shape
                    // ParseMarkdownToTheme reads below.
                    var chatRequest = new OfficeAI.Chat.ChatRequest
                    {
                        Messages = new OfficeAI.Chat.ChatMessage[]
                        {
                            new OfficeAI.Chat.ChatMessage(OfficeAI.Chat.ChatMessageRole.System, "生成思维导图、画思维导图、创建脑图。根据给定的主题生成思维导图内容，以markdown格式输出层级结构，用#表示层级深度，每个层级的内容最多不超过5个，不要附加解释"),
                            new OfficeAI.Chat.ChatMessage(OfficeAI.Chat.ChatMessageRole.User, str),
                        },
                        Model = _modelConfig.ModelID,
                    };
                    var ai = new OfficeAI.OfficeAIAPI(_modelConfig.APIKey);
                    // A trailing slash is trimmed before the path is appended. A base URL ending
                    // in "/v1/" and one ending in "/v1" both become ".../v1/chat/completions".
                    ai.ApiUrlFormat = _modelConfig.APIUrl.TrimEnd('/') + "/chat/completions";
                    // Each streamed chunk's first choice delta is appended to msg in arrival
                    // order. msg holds the full reply only after StreamChatAsync completes.
                    await ai.Chat.StreamChatAsync(chatRequest, async r => msg = msg + r.Choices[0].Delta.Content);
                }

                // An empty reply skips drawing entirely and leaves res false.
                if (!string.IsNullOrEmpty(msg))
                {
                    // Because Send is synchronous, the assignment to res inside this delegate is
                    // visible once InvokeInThread returns.
                    InvokeInThread(() =>
                    {
                        try
                        {
                            // Code-fence markers are stripped first, so a reply wrapped in ```
                            // still parses as plain markdown headings.
                            var themes = CommonUtils.ParseMarkdownToTheme(msg.Replace("```", ""));
                            // GetSmartArtTop and GetSmartArtLayout call InvokeInThread themselves.
                            // They run inline here because this delegate already runs on the
                            // context.
                            var top = GetSmartArtTop();
                            var shapes = _wordApp.ActiveDocument.Shapes;
                            // The layout is looked up by its display name. If no layout matches,
                            // null is passed to AddSmartArt.
                            var layout = GetSmartArtLayout("水平层次结构");
                            // AddSmartArt takes Left 0, Top from GetSmartArtTop, width
                            // 400 and height 600 points. The shape is then made inline so it flows
                            // with the text.
                            Microsoft.Office.Interop.Word.Shape shape = shapes.AddSmartArt(layout, 0, top, 400, 600);
                            // Inline wrapping makes the shape flow with the text at the
                            // selection's paragraph. The Top value matters mainly before this
                            // conversion.
                            shape.WrapFormat.Type = Microsoft.Office.Interop.Word.WdWrapType.wdWrapInline;
                            shape.Line.Weight = 2;
                            var smartArt = shape.SmartArt;
                            // A new SmartArt comes with placeholder nodes. The collection is
                            // 1-based and shrinks on each delete, so removing index 1 until the
                            // count is zero clears all of them.
                            while (smartArt.Nodes.Count > 0)
                            {
                                smartArt.Nodes[1].Delete();
                            }
                            // The single root holds the top theme's name. GenerateSmartArtMindMap
                            // then hangs all sub-themes beneath it.
                            var root = smartArt.Nodes.Add();
                            root.TextFrame2.TextRange.Text = themes.ThemeName;
                            // Only a run that reaches this point without an exception returns true
                            // to the caller.
                            GenerateSmartArtMindMap(themes, root);
                            // Set only once drawn: an empty msg or a drawing error leaves false.
                            res = true;
                        }
                        catch(Exception ex)
                        {
                            // The component-conflict error shows the same message box as in
                            // GetSelectionText and returns early without logging, leaving res
                            // false.
                            if (ex.Message.Contains("HRESULT:0x80029C4A"))
                            {
                                System.Windows.MessageBox.Show(@"微软Office与WPS组件冲突，请在WPS中使用或卸载WPS后使用");
                                return;
                            }
                            CommonUtils.LogError(ex.Message, "生成思维导图-SmartArt");
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "生成思维导图-" + str);
            }

            // Exceptions from the model call are logged with the prompt text appended to the log
            // source name.
            return res;
        }


        /// <summary>
        /// Word文档显示语法检查和拼写检查设置。
        /// </summary>
        [KernelFunction, Description("开启或关闭语法检查、启用或禁用拼写检查、切换语法拼写检查。控制Word文档中语法和拼写检查功能的开启或关闭，开启后会自动检查文档中的语法和拼写错误并标记。例如：'关闭拼写检查'、'启用语法检查'、'把红色波浪线去掉'")]
        public bool ShowGrammarAndSpelling(
            [Description("是否启用语法和拼写检查，true为启用，false为禁用")]
            bool enable = false)
        {
            // Unlike most methods here, this one returns bool synchronously and is not wrapped in
            // a task.
            return InvokeInThread(() =>
            {
                bool res = false;
                Word.Document document = null;
                var options = default(Word.Options);
                try
                {
                    // The options belong to the Word application, so the as-you-type checks change
                    // for every open document, not only the active one.
                    options = _wordApp.Options;
                    if (options is not null)
                    {
                        options.CheckGrammarAsYouType = enable;
                        options.CheckSpellingAsYouType = enable;
                    }

                    document = _wordApp?.ActiveDocument;
                    if (document != null)
                    {
                        // Setting GrammarChecked and SpellingChecked to false marks the document
                        // as not yet checked. true marks it as already checked. The Show flags
                        // control whether wavy underlines appear.
                        document.GrammarChecked = enable;
                        document.SpellingChecked = enable;
                        document.ShowGrammaticalErrors = enable;
                        document.ShowSpellingErrors = enable;
                        res = true;
                    }

                    // Only when enabling are full grammar and spelling passes started, after all
                    // flags above are set. Disabling just turns the marks off.
                    if (enable && document is not null)
                    {
                        document.CheckGrammar();
                        document.CheckSpelling();
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "语法拼写检查设置");
                }

                return res;
            });
        }

        /// <summary>
        /// 删除页眉横线
        /// </summary>
        /// <returns></returns>
        [KernelFunction, Description("删除页眉横线、去除页眉下划线、移除页眉线。移除Word文档中所有节的页眉底部横线（边框线），使页眉区域不再显示分隔线。例如：'删除页眉横线'、'去掉页眉下面的线'、'页眉线怎么去掉'")]
        public async Task<bool> RemoveHeaderAndFooterLine()
        {
            // Clears the bottom border of the primary header in every section. First-page and
            // even-page headers are left unchanged.
            return await Task.FromResult(InvokeInThread(() =>
            {
                bool res = false;
                Word.Document doc = null;
                try
                {
                    doc = _wordApp.Application.ActiveDocument;
                    if (doc != null)
                    {
                        // Sections are visited in document order. A document with three sections
                        // gets three border changes.
                        foreach (Word.Section sec in doc.Sections)
                        {
                            sec.Headers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.ParagraphFormat
                                .Borders[Word.WdBorderType.wdBorderBottom].LineStyle =
                                Word.WdLineStyle.wdLineStyleNone;
                        }
                    }

                    // Reached whenever no exception occurred, so true is returned even when doc
                    // was null and nothing changed.
                    res = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "删除页眉横线");
                }

                return res;
            }));
        }

        /// <summary>
        /// 改背景颜色。
        /// </summary>
        [KernelFunction, Description("设置文档背景颜色、修改背景色、更改Word背景。设置当前Word文档的页面背景颜色，传入RGB颜色值。例如：'把背景设为浅蓝色'、'设置文档背景颜色'、'更改页面背景'")]
        public async Task<bool> SetBackgroundColor(
            [Description("RGB颜色值，例如：16777215(白色)、16711680(红色)、65280(绿色)、255(蓝色)")]
            int color)
        {
            // The color argument is an RGB integer as described in the function metadata. It is
            // converted to Word's byte order below.
            return await Task.FromResult(InvokeInThread(() =>
            {
                bool result = false;
                Word.Document document = null;
                try
                {
                    document = _wordApp.ActiveDocument;
                    if (document != null)
                    {
                        // Page backgrounds are invisible unless the window displays them, so the
                        // display flag is switched on first.
                        if (document.ActiveWindow.View.DisplayBackgrounds == false)
                        {
                            document.ActiveWindow.View.DisplayBackgrounds = true;
                        }

                        // RGB → BGR for Word
                        document.Background.Fill.ForeColor.RGB = ((color & 0xFF) << 16) | (color & 0xFF00) | ((color >> 16) & 0xFF);
                        // Swaps the red and blue bytes. For red, 16711680 (0xFF0000) becomes (0x00
                        // << 16) | 0x0000 | 0xFF = 255, the value Word reads as red.
                        document.Background.Fill.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                        // The fill is made visible and set to a solid fill after the color is
                        // assigned.
                        document.Background.Fill.Solid();
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "设置背景颜色");
                }
                finally
                {
                    // The document reference is released in finally, so the COM reference is freed
                    // on success, on failure and when document was null.
                    CommonUtils.ReleaseCOMObject(document);
                }

                return result;
            }));
        }

        /// <summary>
        /// 改标点 1-英 0-中。
        /// </summary>
        [KernelFunction, Description("标点符号转换、中文标点转英文、英文标点转中文、切换全角半角标点。将Word文档中的标点符号在中文（全角）和英文（半角）之间批量转换。例如：'把中文标点转成英文标点'、'全角标点转半角'、'英文标点换成中文标点'")]
        public async Task<bool> ConvertPunctuation(
            [Description("是否转为英文标点，true为转为英文标点（半角），false为转为中文标点（全角）")]
            bool toEn)
        {
            // Uses one Find object over the whole document content and runs one replace-all pass
            // per punctuation pair.
            return await Task.FromResult(InvokeInThread(() =>
            {
                bool result = false;
                Word.Document document = null;
                try
                {
                    document = _wordApp?.ActiveDocument;
                    if (document != null)
                    {
                        // Formatting criteria are cleared once, so matching depends only on the
                        // text, not on the font or style of the characters.
                        var find = document.Content.Find;
                        find.ClearFormatting();
                        // The direction flag only swaps which array is searched and which supplies
                        // replacements. The index pairing stays the same both ways.
                        var findMarks = toEn ? chinesePunctuation : englishPunctuation; //正逆输入通用字符串
                        var replaceMarks = toEn ? englishPunctuation : chinesePunctuation; //正逆输入通用字符串
                        // The pairs run strictly in array order. Earlier replacements are already
                        // in the text when later pairs are searched.
                        for (int i = 0; i < findMarks.Length; i++)
                        {
                            find.Text = findMarks[i];
                            find.Replacement.Text = replaceMarks[i];
                            //设置查找并替换
                            object findText = Type.Missing,
                                   matchCase = Type.Missing,
                                   matchWholeWord = Type.Missing,
                                   matchWildCards = Type.Missing,
                                   matchSoundsLike = Type.Missing;
                            // Every argument except the replace mode is Type.Missing. Word
                            // therefore uses the Text and Replacement.Text set on find just above
                            // for this pair.
                            object matchAllWordForms = Type.Missing,
                                   forward = Type.Missing,
                                   wrap = Type.Missing,
                                   format = Type.Missing,
                                   replaceWith = Type.Missing;
                            object replace = Word.WdReplace.wdReplaceAll;
                            // With wdReplaceAll, one call replaces every occurrence of the current
                            // mark in the document.
                            find.Execute(
                           ref findText, ref matchCase, ref matchWholeWord,
                           ref matchWildCards, ref matchSoundsLike, ref matchAllWordForms, ref forward, ref wrap,
                           ref format, ref replaceWith, ref replace);
                        }

                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "标点符号转换");
                }

                return result;
            }));
        }

        /// <summary>
        /// 调整所有图片大小。
        /// </summary>
        [KernelFunction, Description("设置图片大小、调整图片尺寸、批量修改图片宽高。批量设置Word文档中所有嵌入式图片的宽度，如果未指定高度则按原始宽高比自动计算。例如：'把所有图片宽度设为15厘米'、'统一图片大小'、'批量调整图片尺寸'")]
        public bool SetImageSize(
            [Description("图片宽度（单位：磅），例如：宽度15厘米约为425磅")]
            int width,
            [Description("图片高度（单位：磅），不传或传0则按原比例自动计算")]
            int height = 0)
        {
            // Synchronous like ShowGrammarAndSpelling. It returns true when the loop completes,
            // even if the document has no pictures.
            return InvokeInThread(() =>
            {
                bool result = false;
                Word.Document document = null;
                try
                {
                    document = _wordApp.ActiveDocument;
                    if (document != null)
                    {
                        // Only inline shapes are visited, and among them only pictures. Floating
                        // shapes and inline charts or other objects keep their size.
                        foreach (Word.InlineShape shapeInDoc in document.InlineShapes)
                        {
                            if (shapeInDoc.Type == Word.WdInlineShapeType.wdInlineShapePicture)
                            {
                                var h = height;
                                if (height == 0)
                                {
                                    // The height keeps the picture's current aspect ratio. A
                                    // 200×100 picture set to width 400 gets h = (100 / 200) × 400
                                    // = 200. Height and Width are floating point, so the ratio is
                                    // not truncated before the multiply.
                                    h = Convert.ToInt32((shapeInDoc.Height / shapeInDoc.Width) * width);
                                }

                                // -1 is COM True, so the picture's paragraph is kept on one page.
                                // The width is applied before the height, in that order.
                                shapeInDoc.Range.ParagraphFormat.KeepTogether = -1;
                                shapeInDoc.Width = width;
                                shapeInDoc.Height = h;
                            }
                        }
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "设置图片大小");
                }

                return result;
            });
        }

        /// <summary>
        /// 自动排版文档。
        /// </summary>
        [KernelFunction, Description("自动排版、一键排版、按样式排版、应用文档样式。按照预设的样式模板（如：自定义、公文、论文）对Word文档进行自动排版，统一标题、正文、段落等格式。例如：'按公文样式排版'、'一键排版成论文格式'、'自动排版文档'")]
        public string Autolayout(
            [Description("排版样式名称，可选值：自定义、公文、论文")]
            string styleName = "自定义")
        {
            // Synchronous; returns a confirmation string built before the style is applied.
            return InvokeInThread(() =>
            {
                // Strips a trailing "样式", so "公文样式" becomes "公文" and then matches the library
                // named "公文".
                styleName = styleName.Replace("样式",string.Empty);
                var styleManager = new WordStyleManager();
                var styleLibs = styleManager.GetStyleConfig();
                // A library matches when the requested name contains the library's name, and the
                // first such library in configuration order wins.
                var target = styleLibs.Where(l => styleName.Contains(l.LibName)).FirstOrDefault();
                //如果未找到匹配项使用默认的 自定义 样式风格解决排版失效问题
                if(target is null)
                {
                    // Falls back to the "自定义" library, and the text names it. If that is missing
                    // too, nothing is applied, but the same success text is returned.
                    styleName = "自定义";
                    target = styleLibs.Where(l => styleName.Contains(l.LibName)).FirstOrDefault();
                }
                var result = $"已按【{styleName}】样式完成排版，样式可在菜单【快捷排版】分组的【样式设置】中定义";
                // Styles are applied only when a library was found. The result text is the same
                // either way.
                if (target is not null)
                {
                    styleManager.ApplyStyleLibraryToDocument(_wordApp.Application, target);
                }
                return result;
            });
        }

        /// <summary>
        /// 删除空格。
        /// </summary>
        [KernelFunction, Description("清除空字符、删除空格、去除空白字符、清理多余空格。检查并删除Word文档中的空白字符（全角空格和半角空格），可处理选区或整个文档。例如：'删除文档中的空格'、'清除多余空白字符'、'去掉全角空格'")]
        public bool RemoveBlankCharInner()
        {
            // Works on the selection when one exists, otherwise on the whole document. Every
            // full-width or half-width space in that span is deleted.
            return InvokeInThread(() =>
            {
                bool res = false;
                try
                {
                    var doc = _wordApp.Application.ActiveDocument;
                    var selection = _wordApp.Application.Selection;
                    if (doc == null)
                    {
                        return false;
                    }

                    var end = selection.Range.End;
                    var start = selection.Range.Start;
                    // A collapsed selection means the scan starts at position 0. Otherwise it
                    // starts at the selection start.
                    var forStart = end.Equals(start) ? 0 : start;
                    var forEnd = 0;
                    if (end.Equals(start))
                    {
                        object docStart = Type.Missing, docEnd = Type.Missing;
                        // Range with two missing arguments spans the whole document, so its End is
                        // the document length.
                        forEnd = doc.Range(ref docStart, ref docEnd).End;
                    }
                    else
                    {
                        forEnd = end;
                    }

                    // Walks from the last position back to the first. Deleting a character only
                    // shifts positions after it, which are already visited. A selection 10..15
                    // checks positions 14, 13, 12, 11 and 10.
                    for (int index = forEnd - 1; index >= forStart; index--)
                    {
                        object charStart = index;
                        object charEnd = index + 1;
                        // A one-character range at index, so ContainsBlankChar tests exactly that
                        // character.
                        var range = doc.Range(ref charStart, ref charEnd);
                        if (ContainsBlankChar(range.Text))
                        {
                            // Assigning empty text deletes the character. Each deletion is a
                            // separate edit, since this method does not use an undo record.
                            range.Text = string.Empty;
                        }
                    }

                    res = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "清除空字符");
                }

                return res;
            });
        }

        /// <summary>
        /// 获取文档信息。
        /// </summary>
        [KernelFunction, Description("查看文档信息、获取文档统计、文档属性。获取当前Word文档的基本信息，包括文件路径、页数、段落数、字数等统计信息。例如：'查看文档信息'、'统计文档字数'、'这篇文档有多少页'")]
        public async Task<string> GetDocumentInfo()
        {
            // Errors, including the no-document case, come back as a readable failure string
            // rather than an exception.
            return await Task.FromResult(InvokeInThread(() =>
            {
                Word.Document doc = null;
                try
                {
                    doc = _wordApp?.ActiveDocument;
                    if (doc == null)
                    {
                        // Thrown inside the try, so the catch below turns it into the returned
                        // failure message.
                        throw new CustomException("没有打开的Word文档");
                    }

                    var sb = new StringBuilder();
                    sb.AppendLine($"文件路径: {doc.FullName}");
                    sb.AppendLine($"文件名: {doc.Name}");
                    sb.AppendLine(
                        $"页数: {doc.ComputeStatistics(Word.WdStatistic.wdStatisticPages)}");
                    sb.AppendLine($"段落数: {doc.Paragraphs.Count}");
                    sb.AppendLine(
                        $"字符数(含空格): {doc.ComputeStatistics(Word.WdStatistic.wdStatisticCharactersWithSpaces)}");
                    sb.AppendLine(
                        $"字数: {doc.ComputeStatistics(Word.WdStatistic.wdStatisticWords)}");
                    sb.AppendLine($"表格数: {doc.Tables.Count}");
                    sb.AppendLine($"节数: {doc.Sections.Count}");
                    return sb.ToString();
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取文档信息");
                    return $"获取文档信息失败: {ex.Message}";
                }
                finally
                {
                    // Releases the document reference on both the success and failure paths. A
                    // null doc is passed through as well.
                    CommonUtils.ReleaseCOMObject(doc);
                }
            }));
        }

        /// <summary>
        /// 获取段落大纲。
        /// </summary>
        [KernelFunction, Description("文档大纲、查看目录结构、段落大纲视图。获取当前Word文档的段落大纲结构，按标题层级显示文档框架和关键内容，帮助快速了解文档整体结构。例如：'查看文档大纲'、'显示目录结构'、'这篇文档讲了什么'")]
        public async Task<string> GetDocumentOutline()
        {
            // Builds a markdown-style outline from paragraphs whose style name looks like a
            // heading. The level is taken from the style name, in English or Chinese.
            return await Task.FromResult(InvokeInThread(() =>
            {
                Word.Document doc = null;
                try
                {
                    doc = _wordApp?.ActiveDocument;
                    if (doc == null)
                    {
                        throw new CustomException("没有打开的Word文档");
                    }

                    var sb = new StringBuilder();
                    sb.AppendLine($"=== {doc.Name} 大纲 ===");
                    sb.AppendLine();
                    // The length after the title line. If nothing is appended past it, no heading
                    // paragraphs were found.
                    var headerLength = sb.Length;

                    foreach (Word.Paragraph para in doc.Paragraphs)
                    {
                        var style = para.get_Style() as Word.Style;
                        if (style != null && style.NameLocal != null)
                        {
                            var styleName = style.NameLocal.ToLower();
                            string prefix = null;
                            // The numbered levels are tested before the generic "title"/"标题" test.
                            // "标题 2" also contains "标题", so the other order would turn every
                            // Chinese heading into "# ". Style names are lower-cased first, so
                            // "Heading 1" matches.
                            if (styleName.Contains("heading 1") || styleName.Contains("标题 1"))
                                prefix = "# ";
                            else if (styleName.Contains("heading 2") || styleName.Contains("标题 2"))
                                prefix = "## ";
                            else if (styleName.Contains("heading 3") || styleName.Contains("标题 3"))
                                prefix = "### ";
                            else if (styleName.Contains("heading 4") || styleName.Contains("标题 4"))
                                prefix = "#### ";
                            else if (styleName.Contains("heading 5") || styleName.Contains("标题 5"))
                                prefix = "##### ";
                            else if (styleName.Contains("title") || styleName.Contains("标题"))
                                prefix = "# ";

                            // Paragraphs with other styles are skipped. Heading text has its
                            // trailing paragraph mark removed, and empty headings are dropped.
                            if (prefix != null)
                            {
                                var text = para.Range.Text.TrimEnd('\r', '\n');
                                if (!string.IsNullOrEmpty(text))
                                    sb.AppendLine($"{prefix}{text}");
                            }
                        }
                    }

                    // Adds a hint line instead of returning only the title, so the caller can tell
                    // that the document has no heading styles.
                    if (sb.Length == headerLength)
                        sb.AppendLine("(文档中没有标题段落，建议添加 Heading 样式)");

                    return sb.ToString();
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取文档大纲");
                    return $"获取大纲失败: {ex.Message}";
                }
                finally
                {
                    CommonUtils.ReleaseCOMObject(doc);
                }
            }));
        }

        #region 内容编辑

        /// <summary>
        /// 添加段落。
        /// </summary>
        [KernelFunction, Description("添加段落、新增段落、插入文字段落。在当前Word文档末尾添加一个新段落，支持设置文本内容、样式和格式。例如：'添加一段标题为总结的段落'、'在文档最后加一段话'、'新增一个正文段落'")]
        public async Task<string> AddParagraph(
            [Description("段落文本内容，例如：'这是新增的段落'、'第三章 项目实施方案'")]
            string text,
            [Description("段落样式名称，如：Heading1(标题1)、Heading2(标题2)、Normal(正文)、Title(标题)")]
            string style = null,
            [Description("字体大小(磅)，如：12、14、16")]
            int? fontSize = null,
            [Description("是否加粗")]
            bool bold = false,
            [Description("字体颜色，十六进制RGB值，如：FF0000(红色)、0000FF(蓝色)")]
            string color = null,
            [Description("对齐方式：Center(居中)、Left(左对齐)、Right(右对齐)、Justify(两端对齐)")]
            string alignment = null)
        {
            // Appends a paragraph at the end of the document, then applies style, font, color and
            // alignment only where an argument was given.
            return await Task.FromResult(InvokeInThread(() =>
            {
                Word.Document doc = null;
                try
                {
                    doc = _wordApp?.ActiveDocument;
                    if (doc == null)
                    {
                        throw new CustomException("没有打开的Word文档");
                    }

                    // 定位到文档末尾
                    var endRange = doc.Content;
                    // Collapsing the full content range to its end gives an insertion point after
                    // the existing text.
                    endRange.Collapse(Word.WdCollapseDirection.wdCollapseEnd);
                    // Paragraphs.Add inserts a new paragraph at that point. The text is then
                    // written into its range.
                    var newParagraph = doc.Paragraphs.Add(endRange);
                    newParagraph.Range.Text = text;

                    // 设置样式
                    if (!string.IsNullOrEmpty(style))
                    {
                        try
                        {
                            // The style name is first used as given. On failure, known English
                            // names are mapped to the Chinese built-in names and tried again.
                            newParagraph.set_Style(style);
                        }
                        catch
                        {
                            // Maps English style names to Chinese built-in style names, ignoring
                            // case, so "heading1" becomes "标题 1".
                            var styleMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                            {
                                {"Heading1", "标题 1"}, {"Heading2", "标题 2"}, {"Heading3", "标题 3"},
                                {"Heading4", "标题 4"}, {"Heading5", "标题 5"}, {"Normal", "正文"},
                                {"Title", "标题"}, {"Subtitle", "副标题"}
                            };
                            // Unknown names go through unchanged. If the second attempt also
                            // fails, the paragraph keeps its default style with no error reported.
                            var localeStyle = styleMap.TryGetValue(style, out var ls) ? ls : style;
                            try
                            {
                                newParagraph.set_Style(localeStyle);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // 设置字体
                    if (fontSize.HasValue)
                        newParagraph.Range.Font.Size = fontSize.Value;
                    if (bold)
                        newParagraph.Range.Font.Bold = 1;
                    if (!string.IsNullOrEmpty(color))
                    {
                        try
                        {
                            // Parses hex with an optional leading '#'. "FF0000" gives r=255, g=0,
                            // b=0 and Word color (0 << 16) | (0 << 8) | 255 = 255. An unparsable
                            // string leaves the color unchanged.
                            int rgb = Convert.ToInt32(color.Trim().TrimStart('#'), 16);
                            // RGB → BGR for Word
                            int r = (rgb >> 16) & 0xFF, g = (rgb >> 8) & 0xFF, b = rgb & 0xFF;
                            newParagraph.Range.Font.Color = (Word.WdColor)((b << 16) | (g << 8) | r);
                        }
                        catch
                        {
                        }
                    }

                    // 设置对齐
                    if (!string.IsNullOrEmpty(alignment))
                    {
                        // Matching ignores case. Any value not in the four known names falls to
                        // left alignment.
                        switch (alignment.ToLower())
                        {
                            case "center":
                                newParagraph.Alignment =
                                    Word.WdParagraphAlignment.wdAlignParagraphCenter;
                                break;
                            case "left":
                                newParagraph.Alignment =
                                    Word.WdParagraphAlignment.wdAlignParagraphLeft;
                                break;
                            case "right":
                                newParagraph.Alignment =
                                    Word.WdParagraphAlignment.wdAlignParagraphRight;
                                break;
                            case "justify":
                                newParagraph.Alignment =
                                    Word.WdParagraphAlignment.wdAlignParagraphJustify;
                                break;
                            default:
                                newParagraph.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                                break;
                        }
                    }

                    // 确保最后有一个空行（分隔性）
                    newParagraph.Range.InsertParagraphAfter();

                    // The confirmation shows at most 80 characters. A 100-character text returns
                    // its first 80 characters followed by "...".
                    var preview = text.Length > 80 ? text.Substring(0, 80) + "..." : text;
                    return $"已在文档末尾添加段落: {preview}";
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "添加段落");
                    return $"添加段落失败: {ex.Message}";
                }
                finally
                {
                    CommonUtils.ReleaseCOMObject(doc);
                }
            }));
        }

        /// <summary>
        /// 插入文本。
        /// </summary>
        [KernelFunction, Description("插入文本、在光标处写内容、追加文字。在Word文档中插入文本内容，默认插入到当前光标位置，如果光标在文档末尾则自动换行。例如：'在这里插入一段文字'、'追加以下内容到文档'、'在光标处写入'")]
        public async Task<string> InsertText(
            [Description("要插入的文本内容")]
            string text,
            [Description("是否在插入后换行")]
            bool newLine = true)
        {
            // Types at the current selection and can add a paragraph break after the text.
            return await Task.FromResult(InvokeInThread(() =>
            {
                Word.Document doc = null;
                Word.Selection sel = null;
                try
                {
                    doc = _wordApp?.ActiveDocument;
                    if (doc == null)
                    {
                        throw new CustomException("没有打开的Word文档");
                    }

                    sel = _wordApp.Selection;
                    // TypeText works at the selection, so it follows the user's caret, not the end
                    // of the document.
                    sel.TypeText(text);

                    // With newLine true a paragraph break follows the text, and the caret ends up
                    // on a new line.
                    if (newLine)
                    {
                        sel.TypeParagraph();
                    }

                    // The same 80-character preview rule as in AddParagraph.
                    var preview = text.Length > 80 ? text.Substring(0, 80) + "..." : text;
                    return $"已在光标位置插入文本: {preview}";
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "插入文本");
                    return $"插入文本失败: {ex.Message}";
                }
                finally
                {
                    CommonUtils.ReleaseCOMObject(doc);
                    CommonUtils.ReleaseCOMObject(sel);
                }
            }));
        }

        /// <summary>
        /// 创建表格。
        /// </summary>
        [KernelFunction, Description("创建表格、插入表格、新建数据表。在当前Word文档末尾创建一个指定行列数的表格，可选填充数据内容。例如：'创建一个3行4列的表格'、'插入一个对比表'、'做一个数据统计表格'")]
        public async Task<string> AddTable(
            [Description("表格行数")]
            int rows,
            [Description("表格列数")]
            int cols,
            [Description("表格数据，二维数组格式：[[行1列1,行1列2],[行2列1,行2列2]]，第一行自动设为表头并加粗")]
            string[][] data = null,
            [Description("表格自动格式样式，如：GridTable4、LightList1、MediumShading1")]
            string tableStyle = null)
        {
            // Creates the table at the end of the document, styles it, fills it from data and then
            // adds a paragraph after it.
            return await Task.FromResult(InvokeInThread(() =>
            {
                Word.Document doc = null;
                try
                {
                    doc = _wordApp?.ActiveDocument;
                    if (doc == null)
                    {
                        throw new CustomException("没有打开的Word文档");
                    }

                    var endRange = doc.Content;
                    endRange.Collapse(Word.WdCollapseDirection.wdCollapseEnd);
                    // A paragraph is added after the end point first, so the table does not attach
                    // to the last existing paragraph.
                    endRange.InsertParagraphAfter();

                    // rows and cols go to Word unchanged. Invalid counts raise an error that the
                    // catch returns as a failure string.
                    var table = doc.Tables.Add(endRange, rows, cols);

                    if (!string.IsNullOrEmpty(tableStyle))
                    {
                        try
                        {
                            table.set_Style(tableStyle);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            // With no style given, a built-in table style is requested by its
                            // Chinese name. If that style does not exist, the table keeps Word's
                            // default.
                            table.set_Style("网格表4 - 着色1");
                        }
                        catch
                        {
                        }
                    }

                    if (data != null)
                    {
                        // Data is clipped to the table size. Data with 5 rows for a 3-row table
                        // fills only rows 1–3, and each row stops at the shorter of its own length
                        // and cols.
                        for (int r = 0; r < Math.Min(data.Length, rows); r++)
                        {
                            // Word cells are 1-based, hence the +1 on both indexes. A null entry
                            // is written as an empty cell.
                            for (int c = 0; c < Math.Min(data[r].Length, cols); c++)
                            {
                                try
                                {
                                    var cell = table.Cell(r + 1, c + 1);
                                    cell.Range.Text = data[r][c] ?? "";
                                    // Data row 0 is treated as the header row and made bold.
                                    if (r == 0)
                                    {
                                        cell.Range.Font.Bold = 1;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // Adds a paragraph at the last character, so later content does not land
                    // directly against the table.
                    doc.Range(doc.Characters.Count, doc.Characters.Count).InsertParagraphAfter();

                    return $"已创建 {rows}行×{cols}列 的表格";
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "创建表格");
                    return $"创建表格失败: {ex.Message}";
                }
                finally
                {
                    CommonUtils.ReleaseCOMObject(doc);
                }
            }));
        }

        /// <summary>
        /// 设置文本格式。
        /// </summary>
        [KernelFunction, Description("设置文字格式、修改字体样式、调整字体。设置当前选中文本的格式属性，包括字体、字号、加粗、斜体、颜色、对齐方式等。例如：'把选中的文字设为红色加粗'、'字体改成微软雅黑14号'、'这段文字居中'")]
        public async Task<string> SetTextFormat(
            [Description("字体名称，如：微软雅黑、宋体、Arial、Times New Roman")]
            string fontName = null,
            [Description("字号(磅)，如：12、14、16、18")]
            int? fontSize = null,
            [Description("是否加粗")]
            bool? bold = null,
            [Description("是否斜体")]
            bool? italic = null,
            [Description("字体颜色，十六进制RGB值，如：FF0000(红色)、0000FF(蓝色)、333333(深灰)")]
            string color = null,
            [Description("是否添加下划线")]
            bool underline = false,
            [Description("对齐方式：Center(居中)、Left(左对齐)、Right(右对齐)、Justify(两端对齐)")]
            string alignment = null)
        {
            // Formats only the current selection. Each argument that is set changes one property
            // and adds one entry to the summary that is returned.
            return await Task.FromResult(InvokeInThread(() =>
            {
                Word.Document doc = null;
                Word.Selection sel = null;
                try
                {
                    doc = _wordApp?.ActiveDocument;
                    if (doc == null)
                    {
                        throw new CustomException("没有打开的Word文档");
                    }

                    sel = _wordApp.Selection;
                    // A collapsed selection returns a prompt and leaves formatting unchanged.
                    if (sel.Range.End == sel.Range.Start)
                    {
                        return "未选中任何文本，请先选中要设置格式的文字";
                    }

                    var font = sel.Font;
                    var details = new StringBuilder();

                    if (!string.IsNullOrEmpty(fontName))
                    {
                        font.Name = fontName;
                        details.Append($"字体={fontName}, ");
                    }

                    if (fontSize.HasValue)
                    {
                        font.Size = fontSize.Value;
                        details.Append($"字号={fontSize.Value}pt, ");
                    }

                    // A null bool leaves the property as it is. false actively clears bold or
                    // italic.
                    if (bold.HasValue)
                    {
                        font.Bold = bold.Value ? 1 : 0;
                        details.Append($"加粗={bold.Value}, ");
                    }

                    if (italic.HasValue)
                    {
                        font.Italic = italic.Value ? 1 : 0;
                        details.Append($"斜体={italic.Value}, ");
                    }

                    // Same hex-to-Word conversion as AddParagraph. A parse failure skips the color
                    // and leaves it out of the summary.
                    if (!string.IsNullOrEmpty(color))
                    {
                        try
                        {
                            string hex = color.Trim().TrimStart('#');
                            int rgb = Convert.ToInt32(hex, 16);
                            // RGB → BGR for Word
                            int r = (rgb >> 16) & 0xFF, g = (rgb >> 8) & 0xFF, b = rgb & 0xFF;
                            int wordColor = (b << 16) | (g << 8) | r;
                            font.Color = (Word.WdColor)wordColor;
                            details.Append($"颜色=#{hex}, ");
                        }
                        catch
                        {
                        }
                    }

                    // Can only add a single underline; false never removes an existing underline.
                    if (underline)
                    {
                        font.Underline = Word.WdUnderline.wdUnderlineSingle;
                        details.Append("下划线, ");
                    }

                    if (!string.IsNullOrEmpty(alignment))
                    {
                        Word.WdParagraphAlignment align;
                        switch (alignment.ToLower())
                        {
                            case "center":
                                align = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                                break;
                            case "left":
                                align = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                                break;
                            case "right":
                                align = Word.WdParagraphAlignment.wdAlignParagraphRight;
                                break;
                            case "justify":
                                align = Word.WdParagraphAlignment.wdAlignParagraphJustify;
                                break;
                            default:
                                align = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                                break;
                        }

                        sel.ParagraphFormat.Alignment = align;
                        details.Append($"对齐={alignment}, ");
                    }

                    if (details.Length > 0)
                    {
                        // Removes the trailing ", ". "字体=宋体, 字号=14pt, " becomes "字体=宋体, 字号=14pt".
                        details.Length -= 2;
                    }
                    else
                    {
                        details.Append("无格式变更（所有参数均为空）");
                    }

                    return $"已设置选中文本格式: {details}";
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "设置文本格式");
                    return $"设置格式失败: {ex.Message}";
                }
                finally
                {
                    CommonUtils.ReleaseCOMObject(doc);
                    CommonUtils.ReleaseCOMObject(sel);
                }
            }));
        }

        /// <summary>
        /// 查找替换文本。
        /// </summary>
        [KernelFunction, Description("查找替换、批量替换文字、全文替换。在当前Word文档中查找指定文本并替换为新文本，支持全文替换或仅替换第一个匹配项。例如：'把文档中的苹果全部替换为橘子'、'查找替换文字'、'批量修改文中的公司名'")]
        public async Task<string> ReplaceText(
            [Description("要查找的文本，例如：'苹果'、'旧公司名'")]
            string findText,
            [Description("替换后的文本，例如：'橘子'、'新公司名'")]
            string replaceWith,
            [Description("是否替换所有匹配项（默认true），false则只替换第一个")]
            bool replaceAll = true)
        {
            // First counts the occurrences of findText, then replaces all of them or only the
            // first, and reports a count in the result.
            return await Task.FromResult(InvokeInThread(() =>
            {
                Word.Document doc = null;
                try
                {
                    doc = _wordApp?.ActiveDocument;
                    if (doc == null)
                    {
                        throw new CustomException("没有打开的Word文档");
                    }

                    int count = 0;
                    // This Find carries the replacement. The counting pass below uses its own
                    // Find, so these settings stay untouched.
                    var find = doc.Content.Find;
                    find.ClearFormatting();
                    find.Text = findText;
                    find.Replacement.ClearFormatting();
                    find.Replacement.Text = replaceWith;

                    // The explicit arguments match case-insensitively and without whole-word or
                    // wildcard rules. wdFindContinue wraps around the document.
                    object objFindText = findText;
                    object objMatchCase = false;
                    object objMatchWholeWord = false;
                    object objMatchWildcards = false;
                    object objMatchSoundsLike = false;
                    object objMatchAllWords = false;
                    object objForward = true;
                    object objWrap = Word.WdFindWrap.wdFindContinue;
                    object objFormat = false;
                    object objReplaceWith = replaceWith;
                    object objReplace = replaceAll ? Word.WdReplace.wdReplaceAll : Word.WdReplace.wdReplaceOne;
                    object objMatchKashida = false;
                    object objMatchAlefHamza = false;
                    object objMatchControl = false;
                    object objMatchDiacritics = false;

                    // 先计数
                    var countFind = doc.Content.Find;
                    // Each fresh Content range has its own Find. Wrap stop lets the loop end at
                    // the document end instead of cycling.
                    countFind.Text = findText;
                    countFind.Wrap = Word.WdFindWrap.wdFindStop;
                    // Each successful Execute moves the search range onto the match, so the next
                    // call continues after it. The loop counts non-overlapping matches until none
                    // remain.
                    while (countFind.Execute(
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing))
                    {
                        count++;
                    }

                    // The arguments are passed in the order Word's Execute expects: kashida and
                    // diacritics before alef-hamza and control.
                    find.Execute(
                        ref objFindText, ref objMatchCase, ref objMatchWholeWord,
                        ref objMatchWildcards, ref objMatchSoundsLike, ref objMatchAllWords, ref objForward, ref objWrap,
                        ref objFormat, ref objReplaceWith, ref objReplace, ref objMatchKashida, ref objMatchDiacritics,
                        ref objMatchAlefHamza, ref objMatchControl);

                    // For a single replacement the count is capped at 1. With 4 matches and
                    // replaceAll false this reports 1; with no matches it reports 0.
                    return $"已将 {(replaceAll ? count : Math.Min(count, 1))} 处「{findText}」替换为「{replaceWith}」";
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "查找替换");
                    return $"查找替换失败: {ex.Message}";
                }
                finally
                {
                    CommonUtils.ReleaseCOMObject(doc);
                }
            }));
        }

        #endregion
    }
}
