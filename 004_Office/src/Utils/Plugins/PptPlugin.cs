/*
 * Exposes PowerPoint actions as Semantic Kernel functions that a chat assistant can call: building
 * a mind map from AI-generated Markdown, reading the selection and deck structure, adding slides,
 * text boxes and tables, and changing text format and slide backgrounds. Each public method does
 * its PowerPoint COM work inside RunOnUIThread, which sends the work to the synchronization
 * context captured at construction and waits for it to finish. Colour arguments pass through
 * ParseColorToOleColor, which tries hex, .NET colour names and a fixed set of Chinese names in
 * turn. Most methods catch their own exceptions, log them through CommonUtils.LogError, and report
 * failure as false or as a text message instead of throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AlreFen;
using AlreFen.UI;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.SemanticKernel;
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Utils;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Path = System.IO.Path;

namespace Office.Utils.Plugins
{
    public class PptPlugin
    {
        /// <summary>
        /// Receives the assistant's confirmation message after a mind map is built; no other method
        /// here uses it.
        /// </summary>
        private readonly ChatUI _chatUI;
        private readonly Application _pptApp;
        /// <summary>
        /// Loaded once in the constructor, so a later configuration change is not seen by this
        /// instance. ServerType picks the request path in GenerateMindMap.
        /// </summary>
        private readonly AIModelConfig AIModelConfig;
        /// <summary>
        /// Context that all COM calls are marshalled to. When null, RunOnUIThread runs work
        /// directly on whatever thread calls it.
        /// </summary>
        private readonly System.Threading.SynchronizationContext _syncContext;

        /// <summary>
        /// Captures SynchronizationContext.Current at construction time, so the instance must be
        /// built on the UI thread for marshalling to take effect.
        /// </summary>
        public PptPlugin(Application pptApp, ChatUI chatUI)
            : this(pptApp, chatUI, System.Threading.SynchronizationContext.Current)
        {
        }

        public PptPlugin(Application pptApp, ChatUI chatUI, System.Threading.SynchronizationContext syncContext)
        {
            _pptApp = pptApp;
            _chatUI = chatUI;
            _syncContext = syncContext;
            AIModelConfig = Static.GetAIModelConfig(false);
        }

        /// <summary>
        /// Runs the function directly when no context was captured or the caller is already on it,
        /// so nested calls such as GetSmartArtLayout inside the mind-map callback do not dispatch a
        /// second time. Otherwise Send blocks until the UI thread has run the function. Any
        /// exception is caught there and rethrown on the calling thread, so the method-level catch
        /// blocks still see it.
        /// </summary>
        private T RunOnUIThread<T>(Func<T> func)
        {
            if (_syncContext == null || System.Threading.SynchronizationContext.Current == _syncContext)
            {
                return func();
            }
            T result = default(T);
            Exception ex = null;
            _syncContext.Send(_ =>
            {
                try { result = func(); }
                catch (Exception e) { ex = e; }
            }, null);
            if (ex != null) throw ex;
            return result;
        }

        /// <summary>
        /// Same dispatch rule as the generic overload, but the action runs inside Send without
        /// capturing its exception.
        /// </summary>
        private void RunOnUIThread(Action func)
        {
            if (_syncContext == null || System.Threading.SynchronizationContext.Current == _syncContext)
            {
                func();
                return;
            }
            _syncContext.Send(_ => func(), null);
        }

        /// <summary>
        /// Gets a Markdown outline from the configured AI service, parses it into a theme tree, and
        /// draws it as a hierarchy SmartArt on the current slide. Returns true only when the text
        /// is non-empty, the SmartArt is built and the chat message has been added.
        /// </summary>
        [Description("生成思维导图、画思维导图、创建脑图。根据给定的主题或内容生成思维导图，适用于梳理思路、展示知识框架、呈现层级关系。例如：'帮我生成一个思维导图'、'画一个人工智能的脑图'、'创建项目管理框架图")]
        [KernelFunction]
        public async Task<bool> GenerateMindMap([Description("生成思维导图的主题或内容")] string str)
        {
            var bSuccess = false;
            try
            {
                var text = "";
                // ServerType 0 uses the built-in generation call with retries. Any other value
                // sends a streaming chat-completions request to the configured endpoint and model.
                if (AIModelConfig.ServerType == 0)
                {
                    // ConfigureAwait(false) lets the rest of the method resume on a pool thread,
                    // which is why the SmartArt work below goes through RunOnUIThread and not
                    // straight to COM.
                    text = await CommonUtils.GenerateAutoRetry(new RequestData(
                        Static.VerNO,
                        Static.LocalData.UserName,
                        Static.LocalData.Token,
                        Static.LocalData.Ip,
                        Static.LocalData.Mac,
                        str,
                        3000,
                        0.4,
                        0.1,
                        0.1,
                        1,
                        ""), "GptSWDT", 5).ConfigureAwait(false);
                }
                else
                {
                    var request = new OfficeAI.Chat.ChatRequest()
                    {
                        Messages = new[]
                        {
                            new OfficeAI.Chat.ChatMessage(OfficeAI.Chat.ChatMessageRole.System, "生成思维导图、画思维导图、创建脑图。根据给定的主题生成思维导图内容，以markdown格式输出层级结构，用#表示层级深度，每个层级的内容最多不超过5个，不要附加解释"),
                            new OfficeAI.Chat.ChatMessage(OfficeAI.Chat.ChatMessageRole.User, str),
                        },
                        Model = AIModelConfig.ModelID,
                    };

                    var api = new OfficeAI.OfficeAIAPI(AIModelConfig.APIKey);
                    api.ApiUrlFormat = AIModelConfig.APIUrl.TrimEnd('/') + "/chat/completions";
                    // Each streamed chunk appends its delta to text, so text holds the whole reply
                    // only once the await completes.
                    await api.Chat.StreamChatAsync(request, async r =>
                    {
                        text += r.Choices[0].Delta.Content;
                    });
                }

                // An empty reply produces no SmartArt and no chat message, and the method returns
                // false.
                if (!string.IsNullOrEmpty(text))
                {
                    try
                    {
                        // Code-fence markers are stripped so that a reply wrapped in a Markdown
                        // code block parses the same as bare Markdown.
                        var theme = CommonUtils.ParseMarkdownToTheme(text.Replace("```", ""));
                        RunOnUIThread(() =>
                        {
                            int top = 5;
                            // Throws if the view has no slide or the slide has no shapes. The
                            // inner catch logs this, and the method reports failure.
                            Slide slide = _pptApp.ActiveWindow.View.Slide as Slide;

                            // The first existing shape is moved and resized to the same 800 x 600
                            // box at top 5 that the SmartArt gets next.
                            var shape = slide.Shapes[1];
                            shape.Left = 0;
                            shape.Top = top;
                            shape.Width = 800;
                            shape.Height = 600;

                            // GetSmartArtLayout returns null when no installed layout has this
                            // name.
                            var smartartShape = slide.Shapes.AddSmartArt(
                                GetSmartArtLayout("层次结构"),
                                0, top, 800, 600);

                            smartartShape.Line.Weight = 2.25F;
                            var smartArt = smartartShape.SmartArt;
                            // The new SmartArt starts with the layout's default nodes. Deleting
                            // index 1 repeatedly empties the collection, since COM indexes start
                            // at 1 and the remaining nodes shift down after each delete.
                            while (smartArt.Nodes.Count > 0)
                            {
                                smartArt.Nodes[1].Delete();
                            }

                            // The theme's name becomes the single root node, and its sub-themes
                            // are added beneath it recursively.
                            var rootNode = smartArt.Nodes.Add();
                            rootNode.TextFrame2.TextRange.Text = theme.ThemeName;
                            CreateSubThemeNodes(theme, rootNode);
                        });
                        // The chat receives a short confirmation, and the raw Markdown reply is
                        // kept in Html.
                        ChatMessage chatMessage = new ChatMessage
                        {
                            Role = RoleType.Assistant,
                            MsgType = MsgType.AssisText,
                            Content = "思维导图已生成",
                            Html = text,
                        };
                        _chatUI.AddAssistantMessage(chatMessage);
                        bSuccess = true;
                    }
                    catch (Exception e)
                    {
                        // Parsing or drawing failures are logged under a SmartArt-specific tag.
                        // Request failures reach the outer catch, which tags the log with the
                        // requested topic.
                        CommonUtils.LogError(e.Message, "生成思维导图-SmartArt");
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "生成思维导图-" + str);
            }

            return bSuccess;
        }

        /// <summary>
        /// Compares names case-insensitively against every layout PowerPoint exposes and returns
        /// the first match.
        /// </summary>
        private SmartArtLayout GetSmartArtLayout(string layoutName)
        {
            return RunOnUIThread(() =>
            {
                return _pptApp.SmartArtLayouts
                    .Cast<SmartArtLayout>()
                    .FirstOrDefault(layout => string.Equals(layout.Name, layoutName, StringComparison.OrdinalIgnoreCase));
            });
        }

        /// <summary>
        /// Depth-first recursion: each sub-theme becomes a child placed below its parent's node
        /// before that sub-theme's own children are added, so the SmartArt mirrors the theme tree.
        /// Null themes, null child lists or a null parent node end the branch quietly.
        /// </summary>
        private void CreateSubThemeNodes(VelriLia.Common.Theme theme, SmartArtNode parentNode)
        {
            if (theme == null || theme.SubThemes == null || parentNode == null)
                return;
            foreach (var subTheme in theme.SubThemes)
            {
                var childNode = parentNode.AddNode(MsoSmartArtNodePosition.msoSmartArtNodeBelow,
                    MsoSmartArtNodeType.msoSmartArtNodeTypeDefault);
                childNode.TextFrame2.TextRange.Text = subTheme.ThemeName;
                CreateSubThemeNodes(subTheme, childNode);
            }
        }

        [KernelFunction]
        [Description("获取PPT选中文本、读取PowerPoint选中文字、获取当前选区文字。获取用户在PowerPoint中当前选中的文本内容，当没有指定输入文本时应优先调用此方法获取选中文字。支持选中文本和选中含文本的形状。例如：用户提到'选中的文字'、'这段内容'、'当前文本'时调用")]
        public async Task<string> GetSelectionText()
        {
            // Task.Run moves the call off the caller's thread, and RunOnUIThread then sends the
            // COM reads back to the captured context.
            return await Task.Run(() => RunOnUIThread(() =>
            {
                string selectedText = "";
                try
                {
                    Selection selection = _pptApp.ActiveWindow.Selection;
                    // A text selection returns the selected characters. A shape selection returns
                    // the text of the first selected shape only, and only when that shape has a
                    // text frame with non-empty text.
                    if (selection.Type == PpSelectionType.ppSelectionText)
                    {
                        var t = selection.TextRange;
                        if (!string.IsNullOrEmpty(selection.TextRange2.Text))
                        {
                            selectedText = selection.TextRange2.Text;
                        }
                    }
                    else if (selection.Type == PpSelectionType.ppSelectionShapes)
                    {
                        if (selection.ShapeRange[1].HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue &&
                            !string.IsNullOrEmpty(selection.ShapeRange[1].TextFrame.TextRange.Text))
                        {
                            selectedText = selection.ShapeRange[1].TextFrame.TextRange.Text;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A COM error is logged and leaves selectedText empty, so it ends in the same
                    // prompt-and-throw path as an empty selection.
                    CommonUtils.LogError(ex.Message, "获取PPT选中文本");
                }

                // An empty result is never returned: the user sees a message box, and the
                // CustomException tells the calling function that no input text exists.
                if (string.IsNullOrEmpty(selectedText))
                {
                    MessageBox.Show("请在PowerPoint文档中选择文本或智能体对话框中输入内容");
                    throw new CustomException("请在PowerPoint文档中选择文本或智能体对话框中输入内容");
                }

                return selectedText;
            }));
        }

        [KernelFunction]
        [Description("获取PPT信息、查看演示文稿概况、获取幻灯片统计。获取当前PowerPoint演示文稿的基本信息，包括文件名、幻灯片数量、当前编辑位置等。例如：'这个PPT有多少页'、'查看演示文稿信息'、'当前在第几页'")]
        public Task<string> GetPresentationInfo()
        {
            // Task.FromResult means the work runs synchronously on the calling path and the
            // returned task is already complete.
            return Task.FromResult(RunOnUIThread(() =>
            {
                string info = "";
                try
                {
                    Presentation pres = _pptApp.ActivePresentation;
                    if (pres == null)
                        return "未打开任何演示文稿";

                    // Lines are joined with CRLF: path, slide count, then the current slide number
                    // when it can be read.
                    info += $"文件路径: {pres.FullName}\r\n";
                    info += $"幻灯片数量: {pres.Slides.Count}\r\n";
                    if (_pptApp.ActiveWindow != null && _pptApp.ActiveWindow.Selection != null)
                    {
                        // Reading SlideRange can throw in some views or selection states. The
                        // empty catch drops only the current-slide line and keeps the rest of the
                        // report.
                        try
                        {
                            info += $"当前幻灯片: 第{_pptApp.ActiveWindow.Selection.SlideRange.SlideNumber}页\r\n";
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取演示文稿信息");
                    // On any other error the partial text is discarded and the return value is a
                    // failure message, so callers always receive a string.
                    info = $"获取失败: {ex.Message}";
                }

                return info;
            }));
        }

        [KernelFunction]
        [Description("添加幻灯片、新建PPT页面。在当前演示文稿中添加一张新幻灯片，可指定标题和正文内容。例如：'新建一页幻灯片标题为报告总结'、'添加一页PPT内容为数据分析'")]
        public Task<bool> AddSlide(
            [Description("幻灯片标题文字")] string title = null,
            [Description("幻灯片正文内容文字")] string content = null)
        {
            // The new slide is always appended at the end, at position Count + 1, whatever slide
            // is active.
            return Task.FromResult(RunOnUIThread(() =>
            {
                bool bResult = false;
                try
                {
                    Presentation pres = _pptApp.ActivePresentation;
                    if (pres == null) return false;

                    // The text layout is used so that shape 1 can take the title and shape 2 the
                    // body. The Count checks skip a write when the slide has fewer shapes than
                    // expected.
                    var slide = pres.Slides.Add(pres.Slides.Count + 1, PpSlideLayout.ppLayoutText);
                    if (!string.IsNullOrEmpty(title) && slide.Shapes.Count >= 1)
                    {
                        slide.Shapes[1].TextFrame.TextRange.Text = title;
                    }

                    if (!string.IsNullOrEmpty(content) && slide.Shapes.Count >= 2)
                    {
                        slide.Shapes[2].TextFrame.TextRange.Text = content;
                    }

                    // Success means the slide was added. Empty title or content arguments leave
                    // those placeholders untouched and still return true.
                    bResult = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "添加幻灯片");
                }

                return bResult;
            }));
        }

        [KernelFunction]
        [Description("获取PPT大纲、查看幻灯片标题、获取演示文稿结构。提取当前演示文稿中所有幻灯片的标题文字，以大纲形式展示。例如：'查看PPT大纲'、'整理幻灯片结构'、'列出所有页面标题'")]
        public Task<string> GetSlideOutline()
        {
            // Builds one line per slide, numbered from 1, such as "幻灯片 3: Quarterly review", and
            // marks slides with no text as "(无文字)".
            return Task.FromResult(RunOnUIThread(() =>
            {
                string outline = "";
                try
                {
                    Presentation pres = _pptApp.ActivePresentation;
                    if (pres == null)
                        return "未打开任何演示文稿";

                    for (int i = 1; i <= pres.Slides.Count; i++)
                    {
                        var slide = pres.Slides[i];
                        string title = "";
                        // The first shape in z-order with non-blank text stands in for the title,
                        // so it may be body text when a slide has no title shape or the title is
                        // empty.
                        foreach (Shape shape in slide.Shapes)
                        {
                            if (shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue &&
                                !string.IsNullOrEmpty(shape.TextFrame.TextRange.Text.Trim()))
                            {
                                var txt = shape.TextFrame.TextRange.Text.Trim();
                                // Line breaks are folded into spaces so each slide stays on one
                                // outline line. Text longer than 60 characters keeps its first 60
                                // and gains "...", so 75 characters become 63.
                                txt = txt.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                                if (txt.Length > 60)
                                    txt = txt.Substring(0, 60) + "...";
                                title = txt;
                                break;
                            }
                        }

                        outline +=
                            $"幻灯片 {i}: {(!string.IsNullOrEmpty(title) ? title : "(无文字)")}\r\n";
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取幻灯片大纲");
                    // A failure on any slide replaces the whole outline, including slides already
                    // read, with the failure message.
                    outline = $"获取失败: {ex.Message}";
                }

                return outline;
            }));
        }

        [KernelFunction]
        [Description("添加文本框、插入文字框到PPT。在当前幻灯片中添加一个文本框，可指定文字内容和位置大小。例如：'在幻灯片中加一个标题文本框'、'插入一段说明文字'")]
        public Task<bool> AddTextBox(
            [Description("文本框中的文字内容")] string text,
            [Description("距幻灯片左侧的位置（磅），默认50")] float? left = null,
            [Description("距幻灯片顶部的位置（磅），默认100")] float? top = null,
            [Description("文本框宽度（磅），默认400")] float? width = null,
            [Description("文本框高度（磅），默认100")] float? height = null,
            [Description("字体大小（点数），如14")] int? fontSize = null,
            [Description("字体名称，如微软雅黑")] string fontName = null)
        {
            // Omitted position and size arguments fall back to a 400 x 100 box at left 50 and top
            // 100, in points. Font size and name change only when given.
            return Task.FromResult(RunOnUIThread(() =>
            {
                bool bResult = false;
                try
                {
                    Slide slide = _pptApp.ActiveWindow.View.Slide as Slide;
                    // No active slide, such as an outline or sorter view, returns false without
                    // adding anything.
                    if (slide == null) return false;

                    var shapeLeft = left ?? 50;
                    var shapeTop = top ?? 100;
                    var shapeWidth = width ?? 400;
                    var shapeHeight = height ?? 100;

                    var shape = slide.Shapes.AddTextbox(
                        MsoTextOrientation.msoTextOrientationHorizontal,
                        shapeLeft, shapeTop, shapeWidth, shapeHeight);

                    // The text is set before the font, so the size and name apply to the whole
                    // inserted string.
                    shape.TextFrame.TextRange.Text = text;

                    if (fontSize.HasValue)
                        shape.TextFrame.TextRange.Font.Size = fontSize.Value;

                    if (!string.IsNullOrEmpty(fontName))
                        shape.TextFrame.TextRange.Font.Name = fontName;

                    bResult = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "添加文本框");
                }

                return bResult;
            }));
        }

        [KernelFunction]
        [Description("设置PPT文字格式、调整PPT字体样式。设置PowerPoint中当前选中文字的格式，包括字体名称、大小、颜色、加粗、斜体、下划线等。例如：'把选中的文字改成红色加粗'、'调整字体大小为24'、'选中的文字用微软雅黑'")]
        public Task<bool> SetSelectedTextFormat(
            [Description("字体名称，如微软雅黑、Arial")] string fontName = null,
            [Description("字体大小（点数），如18")] int? fontSize = null,
            [Description("是否加粗：true或false")] bool? bold = null,
            [Description("是否斜体：true或false")] bool? italic = null,
            [Description("字体颜色，支持颜色名称（如红色、blue）或十六进制（如#FF0000）")] string fontColor = null,
            [Description("是否加下划线：true或false")] bool? underline = null)
        {
            // Applies each formatting argument that was supplied and leaves every other property
            // of the selected text as it was.
            return Task.FromResult(RunOnUIThread(() =>
            {
                bool bResult = false;
                try
                {
                    var textRange = _pptApp.ActiveWindow.Selection.TextRange;
                    if (textRange == null) return false;

                    if (!string.IsNullOrEmpty(fontName))
                        textRange.Font.Name = fontName;

                    if (fontSize.HasValue)
                        textRange.Font.Size = fontSize.Value;

                    // Each nullable bool maps true to msoTrue and false to msoFalse. Null leaves
                    // the property alone, so a mixed selection keeps its mixed state for that
                    // property.
                    if (bold.HasValue)
                        textRange.Font.Bold = bold.Value
                            ? Microsoft.Office.Core.MsoTriState.msoTrue
                            : Microsoft.Office.Core.MsoTriState.msoFalse;

                    if (italic.HasValue)
                        textRange.Font.Italic = italic.Value
                            ? Microsoft.Office.Core.MsoTriState.msoTrue
                            : Microsoft.Office.Core.MsoTriState.msoFalse;

                    if (underline.HasValue)
                        textRange.Font.Underline = underline.Value
                            ? Microsoft.Office.Core.MsoTriState.msoTrue
                            : Microsoft.Office.Core.MsoTriState.msoFalse;

                    if (!string.IsNullOrEmpty(fontColor))
                    {
                        // A colour that cannot be parsed becomes 0, which PowerPoint shows as
                        // black.
                        textRange.Font.Color.RGB = ParseColorToOleColor(fontColor);
                    }

                    bResult = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "设置PPT文字格式");
                }

                return bResult;
            }));
        }

        [KernelFunction]
        [Description("在PPT中添加表格、插入数据表格。在当前幻灯片中创建指定行列数的表格，可通过data参数填充CSV格式的表格数据（第一行自动加粗为标题行）。例如：'添加一个3行4列的表格'、'插入数据对比表'、'创建项目进度表'")]
        public Task<bool> AddTable(
            [Description("表格行数")] int rows,
            [Description("表格列数")] int cols,
            [Description("CSV格式的表格数据文本，每行用换行分隔，每列用逗号分隔。如果不指定则创建空表格")] string data = null,
            [Description("距幻灯片左侧的位置（磅），默认50")] float? left = null,
            [Description("距幻灯片顶部的位置（磅），默认120")] float? top = null,
            [Description("表格宽度（磅），默认600")] float? width = null,
            [Description("表格高度（磅），默认按每行30磅计算")] float? height = null)
        {
            // Default placement is left 50, top 120, width 600, with 30 points of height per row,
            // so rows = 4 gives 120.
            return Task.FromResult(RunOnUIThread(() =>
            {
                bool bResult = false;
                try
                {
                    Slide slide = _pptApp.ActiveWindow.View.Slide as Slide;
                    if (slide == null) return false;

                    var tableLeft = left ?? 50;
                    var tableTop = top ?? 120;
                    var tableWidth = width ?? 600;
                    var tableHeight = height ?? (rows * 30);

                    var table = slide.Shapes.AddTable(rows, cols, tableLeft, tableTop, tableWidth, tableHeight)
                        .Table;

                    if (!string.IsNullOrEmpty(data))
                    {
                        // A literal backslash-n sent as text is turned into a real newline so that
                        // either form separates rows.
                        data = data.Replace("\\n", "\n");
                        // Blank lines are dropped, so they do not become empty rows. CRLF input
                        // leaves a trailing CR on each line, and the Trim on each cell removes it.
                        string[] lines = data.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        // Rows beyond the table's row count and cells beyond its column count are
                        // ignored. Short lines leave their remaining cells empty. With rows = 2,
                        // cols = 2 and data "a,b,c\nd" the table gets a|b on row 1 and d| on row
                        // 2.
                        for (int r = 0; r < lines.Length && r < rows; r++)
                        {
                            string[] cells = lines[r].Split(',');
                            for (int c = 0; c < cells.Length && c < cols; c++)
                            {
                                table.Cell(r + 1, c + 1).Shape.TextFrame.TextRange.Text = cells[c].Trim();
                            }
                        }

                        // The first row is bolded only when data was supplied. An empty table
                        // keeps plain formatting.
                        for (int c = 1; c <= cols; c++)
                        {
                            table.Cell(1, c).Shape.TextFrame.TextRange.Font.Bold =
                                Microsoft.Office.Core.MsoTriState.msoTrue;
                        }
                    }

                    bResult = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "添加PPT表格");
                }

                return bResult;
            }));
        }

        [KernelFunction]
        [Description("设置PPT背景、修改幻灯片背景色。设置当前幻灯片或全部幻灯片的背景颜色。例如：'把背景改成蓝色'、'设置所有幻灯片背景为白色'、'改为红色背景'")]
        public Task<bool> SetSlideBackground(
            [Description("背景颜色，支持颜色名称（如白色、black、red）或十六进制（如#FFFFFF）")] string color,
            [Description("是否应用到所有幻灯片：true全部幻灯片，false仅当前幻灯片，默认false")] bool applyToAll = false)
        {
            // The colour is parsed once before any slide is touched, so every slide in the loop
            // gets the same value.
            return Task.FromResult(RunOnUIThread(() =>
            {
                bool bResult = false;
                try
                {
                    int colorValue = ParseColorToOleColor(color);

                    if (applyToAll)
                    {
                        var pres = _pptApp.ActivePresentation;
                        if (pres == null) return false;
                        foreach (Slide slide in pres.Slides)
                        {
                            // Turning off FollowMasterBackground first lets the slide keep its own
                            // fill and not show the master's background.
                            slide.FollowMasterBackground = Microsoft.Office.Core.MsoTriState.msoFalse;
                            slide.Background.Fill.ForeColor.RGB = colorValue;
                        }
                    }
                    else
                    {
                        // The current-slide branch needs a slide view. With no active slide it
                        // returns false and changes nothing.
                        Slide slide = _pptApp.ActiveWindow.View.Slide as Slide;
                        if (slide == null) return false;
                        slide.FollowMasterBackground = Microsoft.Office.Core.MsoTriState.msoFalse;
                        slide.Background.Fill.ForeColor.RGB = colorValue;
                    }

                    bResult = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "设置幻灯片背景");
                }

                return bResult;
            }));
        }

        /// <summary>
        /// Returns an OLE colour, with the red byte lowest: "#FF0000" and "red" both give 255, and
        /// "blue" gives 16711680. Empty or unparsable input returns 0.
        /// </summary>
        private static int ParseColorToOleColor(string color)
        {
            if (string.IsNullOrWhiteSpace(color)) return 0;

            string c = color.Trim();
            // Hex is tried first, with or without "#", for 3 or 6 hex digits. "F00" becomes
            // "#F00", which is red. A word made only of hex letters, such as "bed", is therefore
            // read as a hex colour before any name lookup.
            string hex = c.StartsWith("#") ? c.Substring(1) : c;
            if ((hex.Length == 6 || hex.Length == 3) && hex.All(ch => (ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'F') || (ch >= 'a' && ch <= 'f')))
            {
                return System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(c.StartsWith("#") ? c : "#" + c));
            }

            // Known .NET colour names, including system colours, are tried next. An unknown name
            // gives an empty Color, which fails both checks.
            var colorObj = System.Drawing.Color.FromName(c);
            if (colorObj.IsKnownColor || colorObj.IsSystemColor)
                return System.Drawing.ColorTranslator.ToOle(colorObj);

            // Chinese names come third, so a name .NET also knows is never resolved here.
            var parsed = TryParseChineseColor(c);
            if (parsed.HasValue)
                return System.Drawing.ColorTranslator.ToOle(parsed.Value);

            try
            {
                // Last attempt: FromHtml handles other forms it accepts. Anything it rejects
                // throws, and that turns into 0.
                return System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(c));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Matches the exact trimmed string only, with no partial matching. Anything outside this
        /// list returns null, and ParseColorToOleColor then moves on to its final FromHtml attempt.
        /// </summary>
        private static System.Drawing.Color? TryParseChineseColor(string color)
        {
            if (string.IsNullOrEmpty(color)) return null;

            switch (color)
            {
                case "红色": case "红": return System.Drawing.Color.Red;
                // These map to System.Drawing's named colours, so green is the darker 0,128,0 and
                // not pure 0,255,0.
                case "绿色": case "绿": return System.Drawing.Color.Green;
                case "蓝色": case "蓝": return System.Drawing.Color.Blue;
                case "黄色": case "黄": return System.Drawing.Color.Yellow;
                case "白色": case "白": return System.Drawing.Color.White;
                case "黑色": case "黑": return System.Drawing.Color.Black;
                case "灰色": case "灰": return System.Drawing.Color.Gray;
                case "橙色": case "橙": return System.Drawing.Color.Orange;
                case "紫色": case "紫": return System.Drawing.Color.Purple;
                case "粉色": case "粉": return System.Drawing.Color.Pink;
                case "青色": case "青": return System.Drawing.Color.Cyan;
                case "棕色": case "褐色": case "棕": case "褐": return System.Drawing.Color.Brown;
                case "金色": case "金": return System.Drawing.Color.Gold;
                case "银色": case "银": return System.Drawing.Color.Silver;
                case "品红": case "洋红": return System.Drawing.Color.Magenta;
                default: return null;
            }
        }
    }
}
