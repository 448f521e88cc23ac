/*
 * Exposes Excel operations as Semantic Kernel functions that an AI model can call: reading cells,
 * selections and formulas as CSV or text, writing values, find and replace, sheet and format
 * changes, and producing formulas or VBA through a chat backend. Each instance method that touches
 * the workbook wraps its work in UIThread, which runs it on the SynchronizationContext captured at
 * construction with a blocking Send, so COM calls happen on the thread that owns Excel. Read
 * methods turn ranges into text with ConvertRangeToCsv, and formatting turns colour text into OLE
 * values through ColorToOle and GetColorByChineseName. GenerateFormula and ExecuteCommand pick a
 * backend from the model configuration loaded once in the constructor. ExecuteCommand places the
 * returned VBA in a temporary module, runs it and then removes it. Most methods log and return
 * false, 0 or a text message on failure instead of throwing.
 */
using AlreFen.UI;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;
using Microsoft.SemanticKernel;
using Microsoft.VisualBasic;
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Utils;
using OfficeAI;
using OfficeAI.Chat;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Office.Utils.Plugins
{
    /// <summary>
    /// Excel 插件 - AI 可直接调用的 Excel 功能集合
    /// </summary>
    public sealed class ExcelPlugin
    {
        /// <summary>
        /// Excel instance used by every call; addresses without a sheet name, such as A1:B5,
        /// resolve against its active sheet.
        /// </summary>
        private readonly Microsoft.Office.Interop.Excel.Application excelApp;
        private readonly ChatUI chatUI;
        /// <summary>
        /// Loaded once when the plugin is built, so later changes to ServerType, model ID, key or
        /// URL are not seen by GenerateFormula or ExecuteCommand until a new plugin is created.
        /// </summary>
        private readonly AIModelConfig aIModelConfig;
        /// <summary>
        /// Context that owns the Excel COM objects; when it is null, UIThread runs every delegate
        /// directly on the calling thread.
        /// </summary>
        private readonly SynchronizationContext _syncContext;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="app">Excel应用程序对象</param>
        /// <param name="chatUI">聊天界面UI对象</param>
        public ExcelPlugin(Microsoft.Office.Interop.Excel.Application app, ChatUI chatUI)
            : this(app, chatUI, SynchronizationContext.Current)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="app">Excel应用程序对象</param>
        /// <param name="chatUI">聊天界面UI对象</param>
        /// <param name="syncContext">同步上下文</param>
        public ExcelPlugin(Microsoft.Office.Interop.Excel.Application app, ChatUI chatUI, SynchronizationContext syncContext)
        {
            excelApp = app;
            this.chatUI = chatUI;
            // Through the one-argument constructor this is whatever SynchronizationContext.Current
            // was at that moment, so that overload must be called on Excel's UI thread for any
            // marshalling to take place.
            _syncContext = syncContext;
            aIModelConfig = Static.GetAIModelConfig(false);
        }

        // ==================== 内部辅助方法 ====================

        /// <summary>
        /// 在UI线程上执行操作
        /// </summary>
        /// <typeparam name="T">返回值类型</typeparam>
        /// <param name="c">要执行的委托</param>
        /// <returns>委托执行结果</returns>
        private T UIThread<T>(Func<T> c)
        {
            // Runs inline when there is nothing to marshal to or the caller is already on the
            // target context, which avoids a round trip through Send.
            if (_syncContext == null || SynchronizationContext.Current == _syncContext)
                return c();

            var result = default(T);
            Exception ex = null;
            // Send blocks until the delegate has run on the context's thread, so result and ex are
            // set by the time it returns; the exception is caught inside and rethrown here so the
            // caller sees the delegate's own exception.
            _syncContext.Send(_ =>
            {
                try { result = c(); }
                catch (Exception e) { ex = e; }
            }, null);
            if (ex != null) throw ex;
            return result;
        }

        /// <summary>
        /// 在UI线程上执行操作（无返回值）
        /// </summary>
        /// <param name="c">要执行的委托</param>
        private void UIThread(System.Action c)
        {
            if (_syncContext == null || SynchronizationContext.Current == _syncContext)
            {
                c();
                return;
            }
            // Unlike the generic overload, exceptions are not captured here; on the inline path
            // they throw directly, otherwise what reaches the caller depends on how the context's
            // Send reports a failing delegate.
            _syncContext.Send(_ => c(), null);
        }

        /// <summary>
        /// 将Excel Range对象转换为二维数组
        /// </summary>
        /// <param name="c">Excel Range对象</param>
        /// <returns>包含数据的ArrayList</returns>
        private static ArrayList ConvertRangeToArrayList(Range c)
        {
            ArrayList result = new ArrayList();
            // Value2 of a multi-cell range is a two-dimensional array indexed from 1 in both
            // dimensions, hence loops from 1 to the length; each inner ArrayList is one row, so a
            // 2×3 range gives 2 lists of 3 raw values, with numbers as double and empty cells as
            // null.
            Array data = (Array)c.Value2;
            int rows = data.GetLength(0);
            int columns = data.GetLength(1);

            for (int i = 1; i <= rows; i++)
            {
                ArrayList row = new ArrayList();
                for (int j = 1; j <= columns; j++)
                {
                    row.Add(data.GetValue(i, j));
                }
                result.Add(row);
            }

            return result;
        }

        /// <summary>
        /// 将Range对象转换为CSV格式字符串
        /// </summary>
        /// <param name="range">Excel Range对象</param>
        /// <returns>CSV格式字符串</returns>
        public static string ConvertRangeToCsv(Range range)
        {
            // A null range gives an empty string, so callers can test the output instead of
            // catching.
            string result = "";
            if (range != null)
            {
                StringBuilder sb = new StringBuilder();
                Range rows = range.Rows;
                Range columns = range.Columns;

                // Cells are fetched by 1-based position relative to the range's top-left corner,
                // so the grid matches the range's shape even when it does not start at A1.
                for (int i = 1; i <= rows.Count; i++)
                {
                    for (int j = 1; j <= columns.Count; j++)
                    {
                        // Text gives the value as displayed, so number formats, dates and
                        // percentages come out as the user sees them, including #### when a column
                        // is too narrow; a field containing a comma, double quote, CR or LF is
                        // wrapped in quotes with inner quotes doubled, e.g. 5" pipe, 2 becomes
                        // "5"" pipe, 2".
                        string value = (range.Cells[i, j] as Range).Text;
                        if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0) value = "\"" + value.Replace("\"", "\"\"") + "\"";
                        sb.Append(value);
                        if (j < columns.Count)
                        {
                            sb.Append(",");
                        }
                    }
                    // Every row, the last included, ends with Environment.NewLine, so a single
                    // empty cell yields just a line break; GetSelectedCells and GetSelectedFormula
                    // test for exactly that to detect an empty result.
                    sb.AppendLine();
                }
                result = sb.ToString();
            }
            return result;
        }

        /// <summary>
        /// 将Range对象转换为字符串列表
        /// </summary>
        /// <param name="range">Excel Range对象</param>
        /// <returns>单元格值为字符串的列表</returns>
        public static List<string> ConvertRangeToStringList(Range range)
        {
            var result = new List<string>();
            if (range != null && range.Cells != null)
            {
                // Empty cells are skipped rather than added as blanks, so the list can be shorter
                // than the cell count and positions no longer map back to cells; values come from
                // Value2, so dates appear as serial numbers.
                foreach (Range cell in range.Cells)
                {
                    if (cell.Value2 != null)
                    {
                        result.Add(cell.Value2.ToString());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取单元格的文本值
        /// </summary>
        /// <param name="c">Excel Range对象</param>
        /// <returns>单元格值的文本，无值则返回空字符串</returns>
        private static string GetCellText(Range c)
        {
            // Uses the raw Value2 rather than the displayed Text, so a cell shown as 25% yields
            // 0.25 and a date yields its serial number.
            if (c.Value2 != null)
                return c.Value2.ToString();
            return string.Empty;
        }

        /// <summary>
        /// 获取合并区域的值
        /// </summary>
        /// <param name="c">Excel Range对象</param>
        /// <returns>合并区域的文本值</returns>
        private static string GetMergedRangeValue(Range c)
        {
            // MergeArea is the whole merged block, and Excel keeps the value only in its top-left
            // cell; the other positions read as null and become empty strings below.
            if (c.MergeArea.Value2 != null)
            {
                object value = c.MergeArea.Value2;

                // A lone value arrives only when the merge area is one cell; a number there
                // matches neither test and falls through to the empty string.
                if (value is string)
                    return (string)value;

                if (value is object[,])
                {
                    object[,] arr = (object[,])value;
                    int rows = arr.GetLength(0);
                    int cols = arr.GetLength(1);
                    string[,] result = new string[rows, cols];

                    // The interop array is 1-based while the new string array is 0-based, hence
                    // the shifted indexes; Cast<string> walks it row by row, so a merged A1:B2
                    // holding 7 gives "7" followed by three line breaks.
                    for (int i = 1; i <= rows; i++)
                    {
                        for (int j = 1; j <= cols; j++)
                        {
                            object v = arr[i, j];
                            result[i - 1, j - 1] = v != null ? v.ToString() : string.Empty;
                        }
                    }

                    return string.Join(Environment.NewLine, result.Cast<string>());
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取单元格公式（优先获取数组公式）
        /// </summary>
        /// <param name="c">Excel Range对象</param>
        /// <returns>单元格的公式内容</returns>
        private static string GetFormulaFromCell(Microsoft.Office.Interop.Excel.Range c)
        {
            // Only a single cell is accepted: null or any range of more than one cell returns
            // null, so callers show their no-formula message; CountLarge is used because Count
            // overflows on very large ranges such as whole sheets.
            if (c == null) return null;

            if (c.CountLarge != 1)
                return null;

            // Cells[1, Missing] picks the first cell of the range by linear index.
            Microsoft.Office.Interop.Excel.Range cell = c.Cells[1, System.Type.Missing] as Microsoft.Office.Interop.Excel.Range;

            // 优先获取数组公式：Debug 里会是 {=SUMIFS(...)}
            string formula = (string)cell.FormulaArray;

            // 非数组公式：用 Formula（Range 版本）
            if (string.IsNullOrWhiteSpace(formula))
                formula = (string)cell.Formula;

            // Results that are empty or only whitespace from both properties count as no formula.
            if (!string.IsNullOrWhiteSpace(formula))
                return formula;

            return null;
        }

        // ==================== 公共方法 ====================

        /// <summary>
        /// 按单元格地址获取数据
        /// </summary>
        /// <param name="address">单元格地址,如A1或A1:B5</param>
        /// <returns>单元格数据的CSV格式字符串</returns>
        [KernelFunction]
        [Description("按单元格地址获取Excel数据、读取指定单元格、获取指定区域数据。通过Excel单元格地址（如A1、B2:D10）获取对应区域的数据，返回CSV格式文本。例如：'读取A1:B5的数据'、'获取D列的数据'")]
        public string GetCellByAddress([Description("Excel单元格地址，格式如：A1 或 A1:B5 或 B2:D10")] string address)
        {
            // An address Excel cannot parse makes Range throw; the exception is swallowed and the
            // method returns an empty string, just as it does for a null or empty address.
            return UIThread(() =>
            {
                Range data = null;
                if (!string.IsNullOrEmpty(address))
                {
                    try
                    {
                        data = excelApp.Range[address];
                    }
                    catch (Exception ex)
                    {
                        data = null;
                    }
                }
                return data != null ? ConvertRangeToCsv(data) : "";
            });
        }

        /// <summary>
        /// 获取Excel选中区域的数据
        /// </summary>
        /// <returns>选中区域数据的CSV格式字符串</returns>
        [KernelFunction]
        [Description("获取Excel选中的数据、读取选中单元格、获取当前选区数据。获取用户在Excel中当前选中的单元格区域数据，返回CSV格式文本。当用户提到'选中的数据'、'当前数据'、'这些数据'时应优先调用此方法获取数据后再进行处理。如果选区为空则自动获取当前表的已用区域")]
        public string GetSelectedCells()
        {
            return UIThread(() =>
            {
                Range data = null;
                string result = "";
                try
                {
                    // The selection is cast with as, so a selected chart or shape gives null and
                    // falls back like an empty cell; the fallback is the block around A1 on the
                    // active sheet, not the area near the selection.
                    data = excelApp.Selection as Range;
                    if ((data == null) || (data.Rows.Count == 1 && data.Columns.Count == 1 && string.IsNullOrEmpty((data.Cells[1, 1] as Range).Text)))
                    {
                        data = (excelApp.ActiveWorkbook.ActiveSheet as Worksheet).Range["A1"].CurrentRegion;
                    }
                    result = ConvertRangeToCsv(data);
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取选中单元格数据");
                }
                // A logged failure, which leaves result empty, and an empty region such as a lone
                // blank A1, whose CSV is only a line break, both end here: a modal message box
                // appears on the UI thread and the model receives a text saying nothing was
                // selected instead of empty data.
                if (string.IsNullOrEmpty(result) || result == "\r\n" || result == "\n")
                {
                    MessageBox.Show("请在Excel表格中选择单元格或对话框中粘贴有效数据");
                    result = "没有选中任何数据，请重新选择";
                }
                return result;
            });
        }

        /// <summary>
        /// 获取Excel选中单元格的公式
        /// </summary>
        /// <returns>单元格公式的文本</returns>
        [KernelFunction]
        [Description("获取Excel公式、查看单元格公式、读取选中公式。获取用户在Excel中当前选中单元格的公式内容，仅支持单个单元格。例如：'看看这个单元格的公式'、'查看选中格子的公式'、'这个公式是什么意思'")]
        public string GetSelectedFormula()
        {
            return UIThread(() =>
            {
                Range data = null;
                string result = "";
                try
                {
                    data = excelApp.Selection as Range;
                    // Same fallback as GetSelectedCells, and the test uses displayed Text, so a
                    // formula cell that shows an empty string also triggers it; a fallback region
                    // larger than one cell then makes GetFormulaFromCell return null and ends in
                    // the no-formula message.
                    if ((data == null) || (data.Rows.Count == 1 && data.Columns.Count == 1 && string.IsNullOrEmpty((data.Cells[1, 1] as Range).Text)))
                    {
                        data = (excelApp.ActiveWorkbook.ActiveSheet as Worksheet).Range["A1"].CurrentRegion;
                    }

                    result = GetFormulaFromCell(data);
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取选中公式");
                }
                if (string.IsNullOrEmpty(result) || result == "\r\n" || result == "\n")
                {
                    MessageBox.Show("请在Excel表格中选择一个有公式的单元格");
                    result = "选中的单元格没有公式";
                }
                return result;
            });
        }

        /// <summary>
        /// 获取Excel当前已使用的所有单元格数据
        /// </summary>
        /// <returns>表格数据的CSV格式文本</returns>
        [Description("读取Excel表格数据、获取整个表数据、读取当前工作表。获取当前Excel活动工作表中所有已使用的单元格数据，返回CSV格式文本。适用于需要读取或分析整个表格数据的场景。例如：'读取整个表格'、'获取当前工作表所有数据'、'分析这个表'")]
        [KernelFunction]
        public string GetUsedCells()
        {
            return UIThread(() =>
            {
                // Reads A1's CurrentRegion, the block bounded by blank rows and columns around A1,
                // not the sheet's UsedRange, so data separated from A1 by a fully blank row or
                // column is left out; exceptions here are not caught and pass out through
                // UIThread.
                var data = (excelApp.ActiveWorkbook.ActiveSheet as Worksheet).Range["A1"].CurrentRegion;
                return ConvertRangeToCsv(data);
            });
        }

        /// <summary>
        /// 合并表格功能
        /// </summary>
        /// <returns>是否合并成功</returns>
        [KernelFunction]
        [Description("合并表格、合并多个工作表、纵向汇总表。将当前Excel工作簿中所有工作表的数据纵向合并到一个新建的'纵向汇总表'工作表中。适用于结构相同的多个表格需要汇总合并的场景。例如：'合并所有工作表'、'把这些表合成一个'、'纵向汇总数据'")]
        public bool MergeTables()
        {
            return UIThread(() =>
            {
                bool success = false;
                try
                {
                    Workbook workbook = excelApp.ActiveWorkbook;
                    // Worksheets.Add with every argument missing inserts the new sheet before the
                    // active one; renaming throws when a sheet of this name already exists, in
                    // which case the catch logs, returns false, and the added sheet stays under
                    // its default name.
                    Worksheet summarySheet = workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing) as Worksheet;
                    summarySheet.Name = "纵向汇总表";
                    int line = 1;
                    // Sheets are visited in tab order, and each one's A1 region is appended below
                    // the previous one starting at column A, headers included; sheets of 3 and 4
                    // rows fill summary rows 1 to 3 and 4 to 7, with one COM write per cell.
                    foreach (Worksheet item in workbook.Sheets)
                    {
                        if (item.Name == "纵向汇总表") continue;

                        Range region = item.Range["A1"].CurrentRegion;
                        int rowCount = region.Rows.Count;
                        int colCount = region.Columns.Count;
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 1; j <= colCount; j++)
                            {
                                Range cell = region.Cells[i, j] as Range;
                                // Every cell inside a merged block receives the block's full
                                // joined text, so a merged A1:B1 holding Total writes Total
                                // followed by a line break into both columns of that summary row.
                                if (cell.MergeCells)
                                {
                                    summarySheet.Cells[line, j].Value2 = GetMergedRangeValue(cell);
                                }
                                else
                                {
                                    summarySheet.Cells[line, j].Value2 = GetCellText(cell);
                                }
                            }
                            line++;
                        }
                        // Set after each completed sheet, so true means at least one source sheet
                        // was copied; if a later sheet throws, rows already written stay and the
                        // method still returns true.
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "合并表格");
                }
                return success;
            });
        }

        /// <summary>
        /// 生成Excel公式
        /// </summary>
        /// <param name="request">公式需求描述</param>
        /// <returns>生成的Excel公式</returns>
        [Description("生成Excel公式、写Excel公式、创建公式。根据用户描述的需求或问题生成对应的Excel公式，适用于不知道用什么公式或需要复杂公式的场景。例如：'帮我写一个求和公式'、'生成一个VLOOKUP公式'、'怎么用公式计算平均值'")]
        [KernelFunction]
        public async Task<string> GenerateFormula([Description("需要用Excel公式解决的问题描述，例如：计算A列到D列的总和、查找张三的成绩、统计大于60的个数")] string request)
        {
            string formula = "";
            // ServerType 0 sends the request with the local user fields from Static.LocalData to
            // CommonUtils.GenerateAutoRetry under the key ExcelCreateFormula, with the numeric
            // arguments passed unchanged; any other ServerType calls the configured chat
            // completions endpoint directly. No UIThread is used because no workbook object is
            // touched.
            if (aIModelConfig.ServerType == 0)
            {
                RequestData data = new RequestData(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, request, 3000, 0.6, 0.1, 0.1, 2, "");
                formula = await CommonUtils.GenerateAutoRetry(data, "ExcelCreateFormula", 10);
            }
            else
            {
                ChatRequest chatRequest = new ChatRequest()
                {
                    Messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System,"生成Excel公式、写Excel公式、创建公式。根据用户描述的需求生成对应的Excel公式，只返回公式本身，不要附加解释"),
                        new ChatMessage(ChatMessageRole.User, request),
                    },
                    Model = aIModelConfig.ModelID
                };
                // The endpoint is the configured base URL with any trailing slash removed plus
                // /chat/completions, so a base ending in /v1/ becomes .../v1/chat/completions.
                OfficeAIAPI client = new OfficeAIAPI(aIModelConfig.APIKey)
                {
                    ApiUrlFormat = aIModelConfig.APIUrl.TrimEnd('/') + "/chat/completions"
                };
                formula = "";
                // Each streamed chunk's first-choice delta is appended in arrival order, and a
                // null Content adds nothing because string concatenation treats null as empty; the
                // text is returned exactly as streamed, with no trimming.
                await client.Chat.StreamChatAsync(chatRequest, async (r) =>
                {
                    formula += r.Choices[0].Delta.Content;
                });
            }
            return formula;
        }

        /// <summary>
        /// 执行VBA宏
        /// </summary>
        /// <param name="gold">功能需求描述</param>
        /// <returns>宏是否执行成功</returns>
        [Description("执行VBA宏、运行VBA代码、用VBA处理Excel。生成并执行VBA宏程序来处理Excel操作，仅当其他专用方法（公式、数据读取、图表等）无法解决问题时才使用此方法。适用于批量操作、复杂格式处理、自动化任务等场景。例如：'批量设置单元格格式'、'自动拆分工作表'、'用VBA处理复杂数据'")]
        [KernelFunction]
        public async Task<bool> ExecuteCommand([Description("需要用VBA解决的问题描述，例如：将所有工作表的数据按A列排序、批量设置B列的数字格式为货币")] string gold)
        {
            bool success = false;
            // A fresh random name is generated for every call and sent to the model in both
            // branches so the produced Sub can be run by that name; if the model names it
            // differently, excelApp.Run fails and success stays false.
            string macroName = CommonUtils.RandomString();
            string data = "";
            if (aIModelConfig.ServerType == 0)
            {
                MacroRequestData macroRequest = new MacroRequestData(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, macroName, gold, 3000, 0.1, 0.2, 0.2, 2);
                data = CommonUtils.GenerateAutoRetry(macroRequest, "Macro", 30).Result;
            }
            else
            {
                ChatRequest chatRequest = new ChatRequest()
                {
                    Messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System,$"生成一个函数名为{macroName}的VBA宏代码来处理Excel操作，只返回VBA代码，以 Sub 开头、End Sub 结尾，不要附加解释，不要```vba标签"),
                        new ChatMessage(ChatMessageRole.User, $"请生成VBA宏代码，宏名为{macroName}，功能需求：{gold}"),
                    },
                    Model = aIModelConfig.ModelID
                };
                OfficeAIAPI client = new OfficeAIAPI(aIModelConfig.APIKey)
                {
                    ApiUrlFormat = aIModelConfig.APIUrl.TrimEnd('/') + "/chat/completions"
                };
                data = "";
                await client.Chat.StreamChatAsync(chatRequest, async (res) =>
                {
                    data += res.Choices[0].Delta.Content;
                });
            }

            // The reply must end with End Sub once trailing whitespace is removed; a reply closed
            // by a ``` fence or followed by prose fails this test and raises the rephrase
            // exception.
            if (!string.IsNullOrEmpty(data) && data.TrimEnd().EndsWith("End Sub"))
            {
                try
                {
                    UIThread(() =>
                    {
                        // Runs the workbook's Auto_Activate macros, if there are any, before the
                        // new module is added.
                        excelApp.ActiveWorkbook.RunAutoMacros(XlRunAutoMacro.xlAutoActivate);
                        Workbook wb = excelApp.ActiveWorkbook;
                        // Adding a module through VBProject needs Excel's trust access to the VBA
                        // project object model; without it this line throws, and the outer catch
                        // replaces that exception with the macro-settings guidance.
                        Microsoft.Vbe.Interop.VBComponent macroModule = wb.VBProject.VBComponents.Add(Microsoft.Vbe.Interop.vbext_ComponentType.vbext_ct_StdModule);
                        macroModule.CodeModule.AddFromString(data);
                        try
                        {
                            // Errors raised by the generated macro are swallowed, so only success
                            // reflects them; the finally removes the temporary module whether or
                            // not it ran, so the generated code does not stay in the workbook.
                            excelApp.Run(macroName);
                            success = true;
                        }
                        catch { }
                        finally 
                        {
                            wb.VBProject.VBComponents.Remove(macroModule);
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Every failure around the VBA project, not only disabled macros, is reported
                    // with this guidance, and the original exception is not attached.
                    throw new Exception("请点击【操作指引】按钮查看操作指引。\n2.2软件安装-第四步-开启宏，将宏命令开启后再执行");
                }
            }
            else
            {
                throw new Exception("处理失败，请换个描述方式稍后再试");
            }
            return success;
        }

        /// <summary>
        /// 往单元格写入数据
        /// </summary>
        /// <param name="address">单元格地址，如A1</param>
        /// <param name="value">要写入的值</param>
        /// <returns>是否写入成功</returns>
        [Description("写入单元格数据、设置单元格值、向单元格输入内容。向指定的Excel单元格地址写入文本或数值。例如：'在A1写入Hello'、'把B2的值设为100'、'在C3输入=SUM(A1:A10)'")]
        [KernelFunction]
        public bool WriteCellValue([Description("Excel单元格地址，格式如：A1、B2、C3")] string address, [Description("要写入单元格的内容，可以是文本、数字或公式（以=开头）")] string value)
        {
            return UIThread(() =>
            {
                bool success = false;
                try
                {
                    // An unparseable address throws here, and the catch logs it and returns false.
                    Range cell = excelApp.Range[address];
                    if (cell != null)
                    {
                        // Text that starts with = goes to Formula so Excel evaluates it; anything
                        // else, numbers sent as strings included, is assigned to Value2 as given,
                        // and a null value clears the cell.
                        if (!string.IsNullOrEmpty(value) && value.StartsWith("="))
                        {
                            cell.Formula = value;
                        }
                        else
                        {
                            cell.Value2 = value;
                        }
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "写入单元格数据");
                }
                return success;
            });
        }

        /// <summary>
        /// 往指定区域写入多行数据
        /// </summary>
        /// <param name="startAddress">起始单元格地址，如A1</param>
        /// <param name="csvData">CSV格式的数据，多行数据用\n换行，多列用逗号分隔</param>
        /// <returns>是否写入成功</returns>
        [KernelFunction]
        [Description("批量写入数据、粘贴表格数据、填充区域。将CSV格式的文本数据批量写入到Excel指定区域，自动按行列展开。例如：'把这些数据填到A1:D10'、'将结果写入B2开始的位置'")]
        public bool WriteRangeData([Description("Excel起始单元格地址，数据将从此单元格开始填充，格式如：A1")] string startAddress, [Description("CSV格式的数据文本，每行用换行分隔，每列用逗号分隔。例如：姓名,年龄,部门\\n张三,30,技术部\\n李四,25,市场部")] string csvData)
        {
            return UIThread(() =>
            {
                bool success = false;
                try
                {
                    // These early returns leave the lambda, so UIThread passes false back without
                    // logging anything.
                    if (string.IsNullOrEmpty(csvData)) return false;

                    // Literal backslash-n pairs become real line breaks so escaped and unescaped
                    // input split the same way.
                    csvData = csvData.Replace("\\n", "\n");
                    // Empty lines are dropped, so a blank line between records leaves no blank
                    // row; CRLF input leaves a carriage return at the end of each line, which the
                    // Trim on every field removes.
                    string[] lines = csvData.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    if (lines.Length == 0) return false;

                    Range startCell = excelApp.Range[startAddress];
                    if (startCell == null) return false;

                    for (int i = 0; i < lines.Length; i++)
                    {
                        // Fields are split on every comma with no quote handling, so a field
                        // written as "1,000" lands in two cells with its quotes kept; rows may
                        // differ in length and each writes only its own fields.
                        string[] cols = lines[i].Split(',');
                        for (int j = 0; j < cols.Length; j++)
                        {
                            // Offset is relative to startCell, so field j of line i goes i rows
                            // down and j columns right: from B2, the second field of the third
                            // line lands in C4.
                            Range target = startCell.get_Offset(i, j);
                            target.Value2 = cols[j].Trim();
                        }
                    }
                    success = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "批量写入数据");
                }
                return success;
            });
        }

        /// <summary>
        /// 在Excel中查找并替换文本
        /// </summary>
        /// <param name="findText">要查找的文本</param>
        /// <param name="replaceWith">替换后的文本</param>
        /// <param name="rangeAddress">可选：只在指定区域搜索，如A1:D10。为空则搜索整张工作表</param>
        /// <returns>替换的数量</returns>
        [KernelFunction]
        [Description("查找替换、搜索并替换Excel内容。在Excel工作表的指定区域或已用区域中查找指定文本并替换，可选择整表搜索或指定区域。例如：'把所有张三替换成李四'、'在A列中把旧值替换为新值'、'批量替换表格中的内容'")]
        public int FindAndReplace([Description("要查找的文本内容")] string findText, [Description("替换后的文本内容")] string replaceWith, [Description("可选：搜索区域地址，如A1:D10。如果为空则在整张工作表已用区域搜索")] string rangeAddress = null)
        {
            return UIThread(() =>
            {
                int replaced = 0;
                try
                {
                    Range searchRange;
                    // With no address, the active sheet's UsedRange is searched, which differs
                    // from the A1 CurrentRegion used by the read methods.
                    if (!string.IsNullOrEmpty(rangeAddress))
                    {
                        searchRange = excelApp.Range[rangeAddress];
                    }
                    else
                    {
                        searchRange = (excelApp.ActiveWorkbook.ActiveSheet as Worksheet).UsedRange;
                    }

                    if (searchRange == null) return 0;

                    foreach (Range cell in searchRange.Cells)
                    {
                        // Matching compares the whole cell value as a case-sensitive ordinal
                        // string using Value2's text form: abc does not match abc def, and a
                        // numeric cell 5 matches "5"; a formula cell whose result matches is
                        // overwritten with the replacement constant.
                        if (cell.Value2 != null && cell.Value2.ToString() == findText)
                        {
                            cell.Value2 = replaceWith;
                            replaced++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If a write fails partway through, replacements already made stay and the
                    // count so far is returned.
                    CommonUtils.LogError(ex.Message, "查找替换");
                }
                return replaced;
            });
        }

        /// <summary>
        /// 获取Excel工作簿信息
        /// </summary>
        /// <returns>工作簿的名称、工作表等信息</returns>
        [KernelFunction]
        [Description("获取工作簿信息、查看Excel文件信息、获取表格概览。获取当前Excel工作簿的基本信息，包括文件路径、工作表数量、各工作表名称、当前活动工作表等。例如：'查看这个文件的信息'、'这个表格有多少个sheet'、'当前工作簿概况'")]
        public string GetWorkbookInfo()
        {
            return UIThread(() =>
            {
                string info = "";
                try
                {
                    Workbook wb = excelApp.ActiveWorkbook;
                    if (wb == null) return "未打开任何工作簿";

                    // Each line ends with CRLF; for a workbook that has never been saved, FullName
                    // is only the workbook name.
                    info += "文件路径: " + wb.FullName + "\r\n";
                    info += "工作表数量: " + wb.Worksheets.Count + "\r\n";
                    info += "当前活动工作表: " + excelApp.ActiveSheet.Name + "\r\n";
                    info += "工作表列表:\r\n";

                    foreach (Worksheet ws in wb.Worksheets)
                    {
                        // Per-sheet errors are swallowed so one failing sheet reports 0 rows × 0
                        // columns instead of stopping the list; an empty sheet reports 1 × 1
                        // because its UsedRange is A1.
                        int rowCount = 0;
                        int colCount = 0;
                        try
                        {
                            Range used = ws.UsedRange;
                            if (used != null)
                            {
                                rowCount = used.Rows.Count;
                                colCount = used.Columns.Count;
                            }
                        }
                        catch { }
                        info += "  - " + ws.Name + " (已用区域: " + rowCount + "行 × " + colCount + "列)\r\n";
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取工作簿信息");
                    // On an outer failure, any text already gathered is replaced by the error
                    // message, which is returned to the model instead of thrown.
                    info = "获取工作簿信息失败: " + ex.Message;
                }
                return info;
            });
        }

        /// <summary>
        /// 获取工作表列表
        /// </summary>
        /// <returns>所有工作表的名称列表，一行一个</returns>
        [KernelFunction]
        [Description("获取工作表列表、查看所有Sheet名称、列出工作表。返回当前Excel工作簿中所有工作表的名称列表，每行一个。例如：'有哪些工作表'、'列出所有sheet名'、'查看工作表名称'")]
        public string GetSheetNames()
        {
            return UIThread(() =>
            {
                string result = "";
                try
                {
                    Workbook wb = excelApp.ActiveWorkbook;
                    if (wb == null) return "未打开任何工作簿";

                    // Worksheets is 1-based and holds no chart sheets; a separator goes before
                    // each name after the first, so the result has no trailing line break.
                    for (int i = 1; i <= wb.Worksheets.Count; i++)
                    {
                        Worksheet sheet = wb.Worksheets[i] as Worksheet;
                        if (sheet != null)
                        {
                            result += (i > 1 ? "\r\n" : "") + sheet.Name;
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "获取工作表列表");
                    result = "获取失败: " + ex.Message;
                }
                return result;
            });
        }

        /// <summary>
        /// 添加新的工作表
        /// </summary>
        /// <param name="name">新工作表的名称</param>
        /// <returns>是否添加成功</returns>
        [Description("添加工作表、新建Sheet、创建表格页。在当前Excel工作簿末尾添加一个新的工作表，可指定名称。例如：'新建一个汇总表'、'添加一个Sheet叫做统计结果'、'创建一个数据分析工作表'")]
        [KernelFunction]
        public bool AddSheet([Description("新工作表的名称，如果不指定则使用默认名称")] string name = null)
        {
            return UIThread(() =>
            {
                bool success = false;
                try
                {
                    Workbook wb = excelApp.ActiveWorkbook;
                    if (wb == null) return false;

                    // Passing the last worksheet as After appends the new sheet at the end; Excel
                    // also makes it the active sheet, so later calls that read the active sheet,
                    // such as GetUsedCells, see this empty sheet.
                    Worksheet newSheet = wb.Worksheets.Add(System.Type.Missing, wb.Worksheets[wb.Worksheets.Count]) as Worksheet;
                    if (!string.IsNullOrEmpty(name))
                    {
                        // A duplicate or invalid name throws here; the sheet has already been
                        // added and keeps Excel's default name while the method returns false.
                        newSheet.Name = name;
                    }
                    success = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "添加工作表");
                }
                return success;
            });
        }

        /// <summary>
        /// 设置单元格格式（字体、颜色、大小等）
        /// </summary>
        /// <param name="rangeAddress">区域地址，如A1:D10，为空则使用当前选中区域</param>
        /// <param name="fontName">字体名称，如微软雅黑、Arial</param>
        /// <param name="fontSize">字体大小，如12</param>
        /// <param name="bold">是否加粗</param>
        /// <param name="fontColor">字体颜色，支持颜色名称如红色/blue，支持十六进制#RRGGBB</param>
        /// <param name="fillColor">背景填充色，支持颜色名称或十六进制</param>
        /// <param name="horizontalAlignment">水平对齐方式：left/center/right</param>
        /// <returns>是否设置成功</returns>
        [Description("设置单元格格式、调整字体样式、设置表格外观。设置Excel指定区域或选中区域的格式，包括字体名称、字体大小、是否加粗、是否斜体、文字颜色、背景颜色、对齐方式等。例如：'把A1:B10的字体改大'、'设置表头加粗居中'、'把选中单元格背景改为黄色'")]
        [KernelFunction]
        public bool SetRangeFormat([Description("要设置格式的区域地址，如A1:D10。如果为空则使用当前选中区域")] string rangeAddress, [Description("字体名称，如微软雅黑、Arial")] string fontName = null, [Description("字体大小（点数），如12")] double? fontSize = null, [Description("是否加粗：true或false")] bool? bold = null, [Description("字体颜色，支持颜色名称（如红色、blue）或十六进制（如#FF0000）")] string fontColor = null, [Description("背景填充颜色，支持颜色名称或十六进制")] string fillColor = null, [Description("水平对齐方式：left(左对齐)、center(居中)、right(右对齐)")] string horizontalAlignment = null)
        {
            return UIThread(() =>
            {
                bool success = false;
                try
                {
                    Range range = null;
                    // An empty address falls back to the selection; if the selection is not a
                    // range, such as a chart, the cast gives null and the method returns false.
                    if (!string.IsNullOrEmpty(rangeAddress))
                    {
                        range = excelApp.Range[rangeAddress];
                    }
                    else
                    {
                        range = excelApp.Selection as Range;
                    }

                    if (range == null) return false;

                    // Each property is applied only when its argument is given, so a call with
                    // just bold set to true leaves font, size, colours and alignment unchanged.
                    if (!string.IsNullOrEmpty(fontName))
                    {
                        range.Font.Name = fontName;
                    }
                    if (fontSize.HasValue)
                    {
                        range.Font.Size = fontSize.Value;
                    }
                    if (bold.HasValue)
                    {
                        range.Font.Bold = bold.Value;
                    }
                    if (!string.IsNullOrEmpty(fontColor))
                    {
                        // ColorToOle returns 0 for text it cannot read, and 0 is black in Excel's
                        // encoding, so an unknown colour name makes the font or fill black instead
                        // of failing.
                        range.Font.Color = ColorToOle(fontColor);
                    }
                    if (!string.IsNullOrEmpty(fillColor))
                    {
                        range.Interior.Color = ColorToOle(fillColor);
                    }
                    if (!string.IsNullOrEmpty(horizontalAlignment))
                    {
                        // The lower-cased text is compared against English and Chinese keywords;
                        // an unrecognised value changes nothing, yet the method still returns
                        // true.
                        var align = horizontalAlignment.ToLower();
                        if (align == "center" || align == "居中" || align == "centre")
                        {
                            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        }
                        else if (align == "left" || align == "左对齐")
                        {
                            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        }
                        else if (align == "right" || align == "右对齐")
                        {
                            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        }
                        else if (align == "justify" || align == "两端对齐")
                        {
                            range.HorizontalAlignment = XlHAlign.xlHAlignJustify;
                        }
                    }
                    success = true;
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "设置单元格格式");
                }
                return success;
            });
        }

        /// <summary>
        /// 设置列宽
        /// </summary>
        /// <param name="columnAddress">列地址，如A、B、C</param>
        /// <param name="width">列宽，如不指定则自动调整</param>
        /// <returns>是否设置成功</returns>
        [KernelFunction]
        [Description("调整列宽、设置列宽度、自动调整列。设置Excel指定列的宽度，可选择自动调整以适应内容。例如：'把A列调宽一点'、'自动调整所有列宽'、'设置B列宽度为20'")]
        public bool SetColumnWidth([Description("要设置的列地址，如A、B、C。可以为单个列或列范围如A:C")] string columnAddress, [Description("列宽数值（字符宽度），如果不指定则自动调整列宽以适应内容")] double? width = null)
        {
            return UIThread(() =>
            {
                bool success = false;
                try
                {
                    Range range;
                    // A bare column such as B becomes B:B so Range accepts it, while anything
                    // containing a colon is used as given; a null address throws on Contains, is
                    // logged, and returns false.
                    if (columnAddress.Contains(":"))
                    {
                        range = excelApp.Range[columnAddress].EntireColumn;
                    }
                    else
                    {
                        range = excelApp.Range[$"{columnAddress}:{columnAddress}"].EntireColumn;
                    }

                    if (range != null)
                    {
                        if (width.HasValue)
                        {
                            // Width is in character units of the standard font and applies to
                            // every column in the range, so A:C with 20 sets all three to 20;
                            // without a width, AutoFit sizes each column to its contents.
                            range.ColumnWidth = width.Value;
                        }
                        else
                        {
                            range.AutoFit();
                        }
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "设置列宽");
                }
                return success;
            });
        }

        /// <summary>
        /// 颜色字符串转OLE颜色值
        /// </summary>
        /// <param name="color">颜色字符串（名称或十六进制）</param>
        /// <returns>OLE颜色值</returns>
        private static int ColorToOle(string color)
        {
            if (string.IsNullOrWhiteSpace(color))
                return 0;

            string trimmed = color.Trim();

            // The hex test runs first, with or without #, so a word made only of hex letters, such
            // as bad or beaded, is read as a colour code; FromHtml expands three-digit forms, so
            // #F00 means #FF0000.
            string hexValue = trimmed.StartsWith("#") ? trimmed.Substring(1) : trimmed;
            if ((hexValue.Length == 6 || hexValue.Length == 3) && hexValue.All(Uri.IsHexDigit))
            {
                // ToOle produces Excel's BGR order: #FF0000 becomes 0x0000FF (255) and #0000FF
                // becomes 0xFF0000.
                return System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(trimmed.StartsWith("#") ? trimmed : "#" + trimmed));
            }

            // FromName does not throw on an unknown name; it returns a colour whose IsKnownColor
            // is false, so the later steps are tried.
            var knownColor = System.Drawing.Color.FromName(trimmed);
            if (knownColor.IsKnownColor || knownColor.IsSystemColor)
            {
                return System.Drawing.ColorTranslator.ToOle(knownColor);
            }

            var chineseColor = GetColorByChineseName(trimmed);
            if (chineseColor.HasValue)
            {
                return System.Drawing.ColorTranslator.ToOle(chineseColor.Value);
            }

            // As a last step, FromHtml tries forms the earlier checks did not match; anything it
            // rejects throws and ends as 0.
            try
            {
                var parsed = System.Drawing.ColorTranslator.FromHtml(trimmed);
                return System.Drawing.ColorTranslator.ToOle(parsed);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 中文颜色名转System.Drawing.Color
        /// </summary>
        /// <param name="colorName">中文颜色名称</param>
        /// <returns>颜色对象，未找到则返回null</returns>
        private static System.Drawing.Color? GetColorByChineseName(string colorName)
        {
            if (string.IsNullOrEmpty(colorName)) return null;
            // Only an exact match counts, on the trimmed text, with and without the trailing 色;
            // the .NET colours are used as defined, so green maps to Color.Green, (0,128,0), which
            // is OLE 32768 rather than pure green.
            switch (colorName)
            {
                case "红色":
                case "红": return System.Drawing.Color.Red;
                case "绿色":
                case "绿": return System.Drawing.Color.Green;
                case "蓝色":
                case "蓝": return System.Drawing.Color.Blue;
                case "黄色":
                case "黄": return System.Drawing.Color.Yellow;
                case "白色":
                case "白": return System.Drawing.Color.White;
                case "黑色":
                case "黑": return System.Drawing.Color.Black;
                case "灰色":
                case "灰": return System.Drawing.Color.Gray;
                case "橙色":
                case "橙": return System.Drawing.Color.Orange;
                case "紫色":
                case "紫": return System.Drawing.Color.Purple;
                case "粉色":
                case "粉": return System.Drawing.Color.Pink;
                case "青色":
                case "青": return System.Drawing.Color.Cyan;
                case "棕色":
                case "褐色":
                case "棕":
                case "褐": return System.Drawing.Color.Brown;
                case "金色":
                case "金": return System.Drawing.Color.Gold;
                case "银色":
                case "银": return System.Drawing.Color.Silver;
                case "品红": 
                case "洋红": return System.Drawing.Color.Magenta;
                default: return null;
            }
        }
    }
}
