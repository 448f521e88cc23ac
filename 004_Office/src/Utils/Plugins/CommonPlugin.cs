/*
 * Exposes Semantic Kernel functions that a chat assistant can invoke for writing, translation,
 * tables, image, map, address and chart tasks; each method's Description attribute text is what
 * the kernel offers the model when it chooses a tool. Every method branches on the ServerType of
 * the AI config read in the constructor. Zero routes the request to the product's generation
 * service, using session fields from Static.LocalData. Any other value sends an OpenAI-style chat
 * request to the user's own endpoint, or posts a not-supported notice for the visual tools.
 * Results reach the ChatUI either as streamed text through UpdateMessage or as an added assistant
 * message carrying an image, inline HTML or an HTML file.
 */
using AlreFen;
using AlreFen.UI;
using Microsoft.SemanticKernel;
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Utils;
using Newtonsoft.Json;
using OfficeAI;
using OfficeAI.Chat;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
using ChatMessage = OfficeAI.Chat.ChatMessage;
using ChatResult = OfficeAI.Chat.ChatResult;

namespace Office.Utils.Plugins
{
    /// <summary>
    /// Holds no per-call state: each kernel function builds its own request and API client, and the
    /// only shared data are the UI and the config captured at construction.
    /// </summary>
    public sealed class CommonPlugin
    {
        /// <summary>
        /// Receives every visible effect of the functions: streamed text, thinking text, added
        /// assistant messages and the loading indicator.
        /// </summary>
        private readonly ChatUI _ui;
        /// <summary>
        /// Its ServerType selects the route in every function, and in custom mode its ModelID,
        /// APIKey and APIUrl form the chat request.
        /// </summary>
        private readonly AIModelConfig _config;

        public CommonPlugin(ChatUI ui)
        {
            _ui = ui;
            // The config object is fetched once here and reused by every later call; the plugin
            // never asks Static for it again.
            _config = Static.GetAIModelConfig(false);
        }

        /// <summary>
        /// Server mode only: asks the service for an image URL, downloads it and shows it as an
        /// image message. In custom mode it posts a not-supported notice and returns false.
        /// </summary>
        [Description("生成图片、画图、绘图。根据文字描述生成对应的图片，适用于需要配图、插图、可视化展示的场景。例如：'帮我画一只猫'、'生成一张风景图'")]
        [KernelFunction]
        public async Task<Boolean> Text2Image(
            [Description("需要生成图片的文字描述，例如：一只在草地上奔跑的金毛犬、夕阳下的海边风景")] string text)
        {
            var result = false;
            if (_config.ServerType == 0)
            {
                // Packs the caller's version, user name, token, IP and MAC with the description
                // into the service request; Api_N is 1 here, unlike the 5 or 6 used by the other
                // functions.
                var reqPostData = new RequestData(
                    Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, text, Api_MaxTokens: 3000,
                    Api_Temperature: 0.6, Api_Top_p: 0.1, Api_FrequencyPenalty: 0.1, Api_N: 1);
                // The indicator is switched on before the service call, because the generation
                // step can take a while.
                _ui.SetLoadingStatus(true);
                // The helper is given the service operation name and the value 30, and a null or
                // empty reply skips the image step entirely.
                var url = await CommonUtils.GenerateAutoRetry(reqPostData, "Text2ImageLite", 30).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(url))
                {
                    // The returned URL is trimmed before download, since surrounding whitespace in
                    // the service reply would otherwise end up in the request.
                    var imgData = await CommonUtils.LoadImageDataAsync(url.Trim()).ConfigureAwait(false);
                    if (imgData == null)
                    {
                        // When the first download yields no data, a second attempt is made against
                        // a fallback URL built by appending the raw description to a fixed query
                        // prefix.
                        imgData = await CommonUtils.LoadImageDataAsync("https://source.unsplash.com/1080x720/?" + text).ConfigureAwait(false);
                    }
                    if (imgData != null)
                    {
                        // The image is saved to disk because the chat message refers to images by
                        // file path rather than by bytes; the directory is created first so
                        // WriteAllBytes does not fail on a fresh temp path.
                        var tempDir = Static.GetTempPath();
                        CommonUtils.GetOrCreatePath(tempDir);
                        var tempPath = Path.Combine(tempDir, CommonUtils.GetTimestamp() + ".jpg");
                        File.WriteAllBytes(tempPath, imgData);
                        // Empty content with the AssisTextAndImages type makes the message consist
                        // of the saved picture alone.
                        var chat = new AlreFen.ChatMessage
                        {
                            Content = "",
                            Role = RoleType.Assistant,
                            MsgType = MsgType.AssisTextAndImages,
                            ImagePathList = new List<string>() { tempPath }
                        };
                        _ui.AddAssistantMessage(chat);
                    }
                }
                // Set once the server branch has run, whether or not an image was finally added to
                // the chat.
                result = true;
            }
            else
            {
                // In custom mode the notice replaces the streamed message text and the method
                // returns false.
                _ui.UpdateMessage("自定义模型暂不支持生成图像");
                _ui.SetLoadingStatus(false);
            }
            _ui.SetLoadingStatus(false);
            return result;
        }

        /// <summary>
        /// Server mode only: requests a knowledge-graph page from the service and places the
        /// returned HTML straight into a WebView message. Unlike the word-card and map functions,
        /// it writes no temp file. Custom mode posts a notice and returns false.
        /// </summary>
        [KernelFunction]
        [Description("生成知识图谱、关系图。根据给定的主题或内容生成可视化的知识图谱，展示概念之间的关系。例如：'生成人工智能的知识图谱'、'帮我画一个机器学习的关系图'")]
        public async Task<bool> ViewKG(
            [Description("需要生成知识图谱的主题或内容，例如：人工智能、量子计算的基本概念")] string text)
        {
            var result = false;
            if (_config.ServerType == 0)
            { 
                try
                {
                    // Builds the request from different identity fields than the other calls: a 0
                    // version, a fixed Chinese label in the user-name slot and an empty token. It
                    // also uses a larger token budget of 10000.
                    var reqPostData = new RequestData(0, "知识图谱", "", Static.LocalData.Ip, Static.LocalData.Mac, text, Api_MaxTokens: 10000,
                    Api_Temperature: 0.6, Api_Top_p: 0.1, Api_FrequencyPenalty: 0.1, Api_N: 5);
                    // The reply is expected to be a complete HTML document. An empty result leaves
                    // result false and adds nothing to the chat.
                    var html = await CommonUtils.GenerateAutoRetry(reqPostData, "HtmlKG", 30).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(html))
                    {
                        var chat = new AlreFen.ChatMessage
                        {
                            Role = RoleType.Assistant,
                            MsgType = MsgType.AssisWebView,
                            Content = "知识图谱已生成",
                            Html = html
                        };
                        // The message carries the HTML inline through its Html property, so no
                        // file is left in the temp folder.
                        _ui.AddAssistantMessage(chat);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message and the topic are logged; the caller just sees
                    // false.
                    CommonUtils.LogError(ex.Message, "生成知识图谱-" + text);
                }
            }
            else
            {
                // The loading indicator is cleared after the if/else for both branches.
                _ui.UpdateMessage("自定义模型暂不支持生成知识图谱");
            }
            _ui.SetLoadingStatus(false);
            return result;
        }


        /// <summary>
        /// The general fallback chat tool; its description tells the model to try the specific
        /// tools first. It streams the reply into the current message and returns true once the
        /// stream has finished without throwing.
        /// </summary>
        [KernelFunction]
        [Description("文字对话、聊天问答、咨询建议。以对话形式回答用户的一般性问题，优先调用其他专用工具解决问题，当所有已知工具都无法解决用户问题时才调用此方法，提供解决建议或追问所需信息。例如：'今天天气怎么样'、'什么是量子纠缠'、'如何提高工作效率'")]
        public async Task<bool> Chat(
            [Description("用户的消息内容、问题或咨询")] string userMessage)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();

                // Server mode puts the whole serialized RequestData in the system message and the
                // prompt in the user message, with the fixed model name "glm". Custom mode sends a
                // short Chinese system instruction, the raw user text and the configured model.
                if (_config.ServerType == 0)
                {
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, 
                        userMessage, Api_MaxTokens: 8000, Api_Temperature: 0.6, Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    // RequestData.ToString supplies the system text, so the service sees the
                    // session and sampling fields as well as the prompt.
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages =messages;
                    chatRequest.Model = "glm";
                    // Authenticates with the logged-in session token and targets the streaming
                    // command operation of the generation service.
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamCommand";
                }
                else
                {
                    // Custom mode ignores the sampling settings above; only the model ID, key and
                    // base URL from the config are used.
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "文字对话、聊天问答、咨询建议。以对话形式回答用户的一般性问题"),
                        new ChatMessage(ChatMessageRole.User, userMessage)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    // Trailing slashes are stripped before the path is appended, so a base of
                    // "host/v1/" and one of "host/v1" both become "host/v1/chat/completions".
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }
                // Passed by ref to Read on every chunk, so the running text survives from one
                // callback to the next; the value returned by Read is pushed to the visible
                // message each time.
                var summary = "";
                // Reasoning text from a chunk goes to the separate thinking area, but only when it
                // is non-empty, so chunks without reasoning do not clear it.
                await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                // Reached only after StreamChatAsync completes. Any exception, including one
                // thrown by a UI update inside the callback, skips this line, and the method
                // returns false after logging.
                result = true;
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "对话问答-" + userMessage);
            }
            finally
            {
                // In finally, so the loading indicator is cleared on success and on failure alike.
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Same streaming flow as Chat. In server mode the requirement is prefixed with an
        /// instruction to output a markdown table; in custom mode that instruction goes into the
        /// system message.
        /// </summary>
        [Description("生成对比表、创建对比表。根据指定要求生成多行多列的表格数据、对比信息或结构化数据。例如：'生成中英文对照表'、'创建各国GDP对比表'、'帮我做一个优缺点对比表'")]
        [KernelFunction]
        public async Task<bool> CreateTable(
            [Description("生成表格的要求描述")] string userMessage)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();
                if (_config.ServerType == 0)
                {
                    // The prefix and a newline go in front of the request. For example, "中英对照"
                    // becomes the prefix, "\n", then "中英对照" as the prompt the service receives.
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, "根据以下要求按照markdown格式生成表格：\n" + userMessage, Api_MaxTokens: 8000, Api_Temperature: 0.6,
                        Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages =messages;
                    chatRequest.Model = "glm";
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamCommand";
                }
                else
                {
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "根据指定要求按照markdown格式生成多行多列的表格数据"),
                        new ChatMessage(ChatMessageRole.User, userMessage)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }
                var summary = "";
                await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                result = true;
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "生成表格-" + userMessage);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Same streaming flow as Chat, but in server mode it targets the StreamZJ operation
        /// instead of the general command one, and the text goes in as the prompt unchanged.
        /// </summary>
        [KernelFunction]
        [Description("总结摘要、概括提炼、归纳要点。对长文本进行精炼总结，提取核心观点和关键信息，生成简洁的摘要。例如：'帮我总结这段文章'、'概括一下主要内容'、'提炼核心要点'")]
        public async Task<bool> Summarize(
            [Description("需要总结概括的文本内容")] string words)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();
                if (_config.ServerType == 0)
                {
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, words, Api_MaxTokens: 8000, Api_Temperature: 0.6, Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages =messages;
                    chatRequest.Model = "glm";
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamZJ";
                }
                else
                {
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "总结摘要、概括提炼、归纳要点。对长文本进行精炼总结，提取核心观点和关键信息，生成简洁的摘要"),
                        new ChatMessage(ChatMessageRole.User, words)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }
                var summary = "";
                await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                result = true;
            }
            catch (Exception ex)
            {
                // The full input text is appended to the log entry, so long documents produce long
                // log lines.
                CommonUtils.LogError(ex.Message, "总结摘要-" + words);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Same streaming flow as Chat. Server mode targets the StreamFY operation; custom mode
        /// relies on the system instruction to detect the source language and pick the direction.
        /// </summary>
        [Description("翻译、中英互译、中文翻译英文、英文翻译中文。将中文翻译为英文或将英文翻译为中文，自动识别源语言。例如：'帮我翻译这段话'、'把中文翻译成英文'、'English to Chinese'")]
        [KernelFunction]
        public async Task<bool> Translation(
            [Description("需要翻译的文本内容，可以是中文或英文")] string words)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();
                if (_config.ServerType == 0)
                {
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, words, Api_MaxTokens: 8000, Api_Temperature: 0.6, Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages =messages;
                    chatRequest.Model = "glm";
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamFY";
                }
                else
                {
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "中英互译，输入中文翻译为英文，输入英文翻译为中文，自动识别源语言"),
                        new ChatMessage(ChatMessageRole.User, words)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }
                var summary = "";
                await api.Chat.StreamChatAsync(chatRequest,async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                result = true;
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "翻译-" + words);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Same streaming flow as Chat. Server mode targets the StreamST operation; custom mode
        /// sends the polishing instruction as the system message.
        /// </summary>
        [KernelFunction]
        [Description("润色、改写、优化文字、疏通语义、修饰文辞。对文本进行语言优化和润色改写，使表达更加流畅、专业、地道。例如：'帮我润色这段话'、'优化一下文字表达'、'改写得更专业一些'")]
        public async Task<bool> Polish(
            [Description("需要润色、改写、优化的文本内容")] string words)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();
                if (_config.ServerType == 0)
                {
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, words, Api_MaxTokens: 8000, Api_Temperature: 0.6, Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages =messages;
                    chatRequest.Model = "glm";
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamST";
                }
                else
                {
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "润色、改写、优化文字、疏通语义、修饰文辞。对文本进行语言优化和润色改写，使表达更加流畅、专业、地道"),
                        new ChatMessage(ChatMessageRole.User, words)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }
                var summary = "";
                await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                result = true;
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "润色改写-" + words);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// A tracked-changes variant of Polish: the prompt asks for strike-through markup on
        /// removed words and bold markup on added ones. For example, replacing "好" with "优秀" should
        /// come back as "~~好~~**优秀**". Both modes stream the markdown answer into the message.
        /// </summary>
        [Description("逐词批注润色、改写、优化文字、疏通语义、修饰文辞。对文本进行语言优化和润色改写，使表达更加流畅、专业、地道。例如：'帮我润色这段话'、'优化一下文字表达'、'改写得更专业一些'")]
        [KernelFunction]
        public async Task<bool> PolishWithSourceText(
            [Description("需带批注逐词润色、改写、优化的文本内容")] string words)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();
                // The rules and the source text are joined into one prompt with CRLF line breaks;
                // the input is appended after the final label with no separator.
                var prompt = "请逐词对照原文进行润色、改写、疏通语义、修饰文辞，使整体表达更加流畅、专业、地道。\r\n" +
                    "修改规则如下：\r\n" +
                    "删除或替换的词语：用 ~~原词~~（Markdown 删除线）包裹\r\n" +
                    "新增的词语：用 **新词**（Markdown 粗体）包裹\r\n" +
                    "将原词替换为新词时：~~原词~~**新词**\r\n" +
                    "所有标记必须成对闭合，不得遗漏\r\n" +
                    "仅用Markdown语言输出润色后的最终结果，无需复述原文或说明规则。\r\n" +
                    "需要润色的原文为：" + words;
                if (_config.ServerType == 0)
                {
                    // In server mode the whole rule-bearing prompt becomes the RequestData prompt,
                    // and it is sent to the general StreamCommand operation rather than the
                    // polishing one.
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, prompt, Api_MaxTokens: 8000, Api_Temperature: 0.6,
                        Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = "glm";
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamCommand";
                }
                else
                {
                    // In custom mode the prompt, which already contains the text, is the system
                    // message, and the raw text is sent again as the user message.
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, prompt),
                        new ChatMessage(ChatMessageRole.User, words)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }
                var summary = "";
                await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                result = true;
            }
            catch (Exception ex)
            {
                // Shares its log label with Polish, so log entries from the two functions cannot
                // be told apart by label.
                CommonUtils.LogError(ex.Message, "润色改写-" + words);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Applies an arbitrary instruction to a block of text. Both arguments are merged into a
        /// single prompt, and the answer streams in the same way as Chat.
        /// </summary>
        [Description("处理文本、执行文本操作、按指定要求处理文字。根据用户的特定要求对文本进行处理，如格式转换、内容提取、信息重组等自定义文本操作。例如：'把这段文字转为列表格式'、'提取文本中的关键数据'、'重新组织这段内容'")]
        [KernelFunction]
        public async Task<bool> RunTextTask(
            [Description("对文本进行处理的目标或要求，例如：转为列表格式、提取关键信息、重新组织结构")] string what2do,
            [Description("需要处理的文本内容")] string targetText)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();
                if (_config.ServerType == 0)
                {
                    // The service prompt is plain concatenation: what2do "转为列表" with targetText
                    // "abc" yields "Process the textabc as required 转为列表.".
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, "Process the text" + targetText + " as required " + what2do + ".", Api_MaxTokens: 8000, Api_Temperature: 0.6, Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages =messages;
                    chatRequest.Model = "glm";
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamCommand";
                }
                else
                {
                    // For custom mode the user message reads "请对以下文本进行" + what2do + "处理：" +
                    // targetText. With "转为列表" and "abc" it becomes "请对以下文本进行转为列表处理：abc".
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "处理文本、执行文本操作、按指定要求处理文字。根据用户的特定要求对文本进行处理，如格式转换、内容提取、信息重组等自定义文本操作"),
                        new ChatMessage(ChatMessageRole.User, "请对以下文本进行" + what2do + "处理：" + targetText)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }
                var summary = "";
                await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                result = true;
            }
            catch (Exception ex)
            {
                // Only the target text is logged here, not the instruction.
                CommonUtils.LogError(ex.Message, "文本处理-" + targetText);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Despite its name, the description and custom prompt ask for expansion of the text.
        /// Server mode targets the StreamKX operation, and the answer streams as in Chat.
        /// </summary>
        [KernelFunction]
        [Description("扩写、展开、丰富内容、扩展文字。在保持原文核心意思的基础上扩展文本内容，增加细节描述、论据支撑或场景展开。例如：'帮我扩写这段话'、'把这段内容展开'、'丰富一下文字细节'")]
        public async Task<bool> Rewrite(
            [Description("需要扩写、展开的文本内容")] string words)
        {
            var result = false;
            try
            {
                OfficeAIAPI api;
                var chatRequest = new ChatRequest();
                if (_config.ServerType == 0)
                {
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac, words, Api_MaxTokens: 8000, Api_Temperature: 0.6, Api_Top_p: 0.2, Api_FrequencyPenalty: 0.2, Api_N: 6);
                    var systemMsg = reqPostData.ToString();
                    ChatMessage[] messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, systemMsg),
                        new ChatMessage(ChatMessageRole.User, reqPostData.Prompt)
                    };
                    chatRequest.Messages =messages;
                    chatRequest.Model = "glm";
                    api = new OfficeAIAPI(Static.LocalData.Token);
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "StreamKX";
                }
                else
                {
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "扩写、展开、丰富内容、扩展文字。在保持原文核心意思的基础上扩展文本内容，增加细节描述、论据支撑或场景展开"),
                        new ChatMessage(ChatMessageRole.User, words)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                }

                var summary = "";
                await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                {
                    var think = res.ReadThink();
                    if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                    _ui.UpdateMessage(res.Read(ref summary));
                });
                result = true;
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "扩写-" + words);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Synchronous. It blocks on the service call, writes the returned HTML to a timestamped
        /// file and shows that file in a WebView message. Custom mode posts a notice and returns
        /// false.
        /// </summary>
        [KernelFunction]
        [Description("词语解释、词语释义、查词义、生成词语卡片。生成一个词语或术语的详细解释卡片，包含释义、用法等信息，以可视化卡片形式展示。例如：'解释一下量子纠缠'、'什么叫区块链'、'帮我查一下这个词的意思'")]
        public bool ViewWordDefCard([Description("需要解释的词语或术语，例如：量子纠缠、区块链、人工智能")] string word)
        {
            var result = false;
            if (_config.ServerType == 0)
            {
                try
                {
                    // Uses a lower temperature of 0.2, as ViewMap does, than the 0.6 of the text
                    // tools.
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac,
                        word, Api_MaxTokens: 8000, Api_Temperature: 0.2, Api_Top_p: 0.1, Api_FrequencyPenalty: 0.1, Api_N: 5);
                    // Reading .Result blocks the calling thread until the retrying helper
                    // finishes. A failure inside the task surfaces as an AggregateException, which
                    // the catch below still handles.
                    string html = CommonUtils.GenerateAutoRetry(reqPostData, "HtmlWordCard", 20).Result;
                    if (!string.IsNullOrEmpty(html))
                    {
                        string tempDir = Static.GetTempPath();
                        CommonUtils.GetOrCreatePath(tempDir);
                        // Timestamp-based names keep successive cards from overwriting each other,
                        // as long as the timestamps differ.
                        string tempPath = Path.Combine(tempDir, CommonUtils.GetTimestamp() + ".html");
                        File.WriteAllText(tempPath, html);
                        // The message references the file through Url, whereas ViewKG and
                        // AnalysisChart pass HTML inline.
                        var chat = new AlreFen.ChatMessage
                        {
                            Role = RoleType.Assistant,
                            MsgType = MsgType.AssisWebView,
                            Content = "词语解释卡片已生成",
                            Url = tempPath
                        };
                        _ui.AddAssistantMessage(chat);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.LogError(ex.Message, "词语解释卡片-" + word);
                }
                // The loading indicator is cleared here on every path, and in the custom-endpoint
                // branch.
                _ui.SetLoadingStatus(false);
            }
            else
            {
                _ui.UpdateMessage("自定义模型暂不支持生成词语解释卡片");
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Synchronous. It normalises the address list, asks the service for a map page and shows
        /// it from a temp HTML file, following the same steps as ViewWordDefCard. Custom mode posts
        /// a notice and returns false.
        /// </summary>
        [Description("地图标记、地图定位、地址标注、在地图上显示。将一个或多个地址在地图上进行标记定位，以可视化地图形式展示。多个地址用换行符隔开，也可直接传入Excel单元格范围。例如：'帮我在地图上标注北京和上海'、'标记这些地址的位置'")]
        [KernelFunction]
        public bool ViewMap([Description("地址字符串，多个地址用换行符或分号隔开，也可直接传入Excel单元格引用，例如：北京市朝阳区;上海市浦东新区")] string adsJson)
        {
            var result = false;
            if (_config.ServerType == 0)
            {
                try
                {
                    // Split on CRLF, a bare "\n", '&', ';' and the full-width '；'. Except both
                    // drops the empty entries and removes duplicates,
                    // keeping first-seen order. For example, "A;B；A\r\n" splits to
                    // ["A","B","A",""] and becomes ["A","B"], which is sent as a JSON array
                    // string.
                    List<string> addressList = adsJson.Split(new[] { "\r\n", "\n", "&", ";", "；" }, StringSplitOptions.None).ToList();
                    List<string> blankList = new List<string> { "" };
                    // Except compares against a one-item list holding the empty string, so a
                    // whitespace-only entry such as " " is kept and sent.
                    var ads = JsonConvert.SerializeObject(addressList.Except(blankList).ToList());
                    RequestData reqPostData = new(Static.VerNO, Static.LocalData.UserName, Static.LocalData.Token, Static.LocalData.Ip, Static.LocalData.Mac,
                        ads, Api_MaxTokens: 8000, Api_Temperature: 0.2, Api_Top_p: 0.1, Api_FrequencyPenalty: 0.1, Api_N: 5);
                    // Blocks on the helper with the value 20. An empty reply leaves result false
                    // without any message in the chat.
                    string html = CommonUtils.GenerateAutoRetry(reqPostData, "HtmlMap", 20).Result;
                    if (!string.IsNullOrEmpty(html))
                    {
                        string tempDir = Static.GetTempPath();
                        CommonUtils.GetOrCreatePath(tempDir);
                        string tempPath = Path.Combine(tempDir, CommonUtils.GetTimestamp() + ".html");
                        File.WriteAllText(tempPath, html);
                        var chat = new AlreFen.ChatMessage
                        {
                            Role = RoleType.Assistant,
                            MsgType = MsgType.AssisWebView,
                            Content = "地图已生成",
                            Url = tempPath
                        };
                        _ui.AddAssistantMessage(chat);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    // The original unsplit input is logged, not the normalised list.
                    CommonUtils.LogError(ex.Message, "地图标记-" + adsJson);
                }
                _ui.SetLoadingStatus(false);
            }
            else
            {
                _ui.UpdateMessage("自定义模型暂不支持地图定位标记");
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// In server mode it looks up each address with a web search service, one blocking GET at a
        /// time, and builds a one-column markdown table. In custom mode it asks the configured
        /// model for the table. Both modes end by adding the result as a text message, and return
        /// true unless an exception is thrown.
        /// </summary>
        [KernelFunction]
        [Description("补全地址、地址补全、完善地址信息。将不完整的地址信息补全为标准完整地址，支持批量处理多个地址，以表格形式展示结果。例如：'补全这些地址'、'把这些简写地址补全'、'完善地址信息'")]
        public async Task<bool> SearchAdds(
            [Description("不完整的地址字符串，多个地址用换行符或&分隔，也可直接传入Excel单元格引用")] string address)
        {
            var result = false;
            try
            {
                if (_config.ServerType == 0)
                {
                    // Header and alignment rows of a one-column markdown table; each found address
                    // appends one "|...|" row after them.
                    var resultStr = "|完整地址|\r\n" + "|:--:|\r\n";
                    // Uses the same separators and empty-entry removal as ViewMap, so "A&B\n\nA"
                    // becomes ["A","B"].
                    var adds = (address.Split(new[] { "\r\n", "\n", "&", ";", "；" }, StringSplitOptions.None)).ToList();
                    List<string> blankList = new List<string> { "" };
                    adds = adds.Except(blankList).ToList();
                    if (adds.Count > 0)
                    {
                        foreach (var add in adds)
                        {
                            // The keyword is substituted into the query string as an escaped JSON
                            // string, and "count":1 asks for a single result. That is why only
                            // Pois[0] is read below.
                            string url = "http://api.tianditu.gov.cn/v2/search?postStr={\"keyWord\":{prompt},\"level\":5,\"mapBound\":\"-180,-90,180,90\",\"queryType\":1,\"start\":0,\"count\":1}&type=query&tk=YOUR_TIANDITU_KEY".Replace("{prompt}", Uri.EscapeDataString(JsonConvert.ToString(add)));
                            // Blocks on each request in turn, so the total time grows with the
                            // number of addresses; the value 3 is passed to the helper alongside
                            // the URL.
                            var content = HttpHelper.GetAsync(url, 3).Result;
                            var searchAddrResult = JsonConvert.DeserializeObject<SearchAddressResult>(content);
                            // Only responses whose status Infocode is 1000 add a row. Any other
                            // code drops that address from the table silently, so two inputs with
                            // one hit produce a table with a single data row.
                            if (searchAddrResult.Status.Infocode == 1000)
                            {
                                // The row is the POI's address, a space, then its name. The row
                                // text is not escaped, so a "|" inside it would split the cell.
                                var fullAddress = searchAddrResult.Pois[0].Address + " " + searchAddrResult.Pois[0].Name;
                                resultStr += "|" + fullAddress + "|\r\n";
                            }
                        }
                    }
                    else resultStr = "请输入需要查询的地址";
                    // The table goes out as a new assistant text message, not through
                    // UpdateMessage, so nothing in this branch streams.
                    var chat = new AlreFen.ChatMessage
                    {
                        Role = RoleType.Assistant,
                        MsgType = MsgType.AssisText,
                        Content = resultStr
                    };
                    _ui.AddAssistantMessage(chat);
                }
                else
                {
                    OfficeAIAPI api;
                    var chatRequest = new ChatRequest();
                    // The raw input is appended without splitting; the model is left to separate
                    // the addresses itself.
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, "补全地址、地址补全、完善地址信息。将不完整的地址信息补全为标准完整地址，以表格形式展示结果"),
                        new ChatMessage(ChatMessageRole.User, "请补全以下不完整的地址信息，以markdown表格格式输出完整地址：" + address)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = _config.ModelID;
                    api = new OfficeAIAPI(_config.APIKey);
                    api.ApiUrlFormat = _config.APIUrl.TrimEnd('/') + "/chat/completions";
                    var summary = "";
                    await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                    {
                        var think = res.ReadThink();
                        if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                        _ui.UpdateMessage(res.Read(ref summary));
                    });

                    // After streaming, the accumulated summary is also added as a separate
                    // assistant message, so the answer appears both in the streamed message and in
                    // this new one.
                    var chat = new AlreFen.ChatMessage
                    {
                        Role = RoleType.Assistant,
                        MsgType = MsgType.AssisText,
                        Content = summary
                    };
                    _ui.AddAssistantMessage(chat);
                }
                result = true;
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "补全地址-" + address);
            }
            finally
            {
                _ui.SetLoadingStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Server mode only: sends the data with a fixed chart template name to the HtmlConvert
        /// operation, collects the streamed HTML and shows it in a WebView. Custom mode posts a
        /// notice and returns false.
        /// </summary>
        [KernelFunction]
        [Description("分析数据，数据分析，根据给定数据生成分析图。例如：'分析数据'、'生成分析图'、'生成销售数据分析图'")]
        public async Task<bool> AnalysisChart(
            [Description("需要分析的数据")] string chartData)
        {
            var result = false;
            ChatRequest chatRequest = new ChatRequest();
            if (_config.ServerType == 0)
            {
                try
                {
                    // The request carries no user message. The template ID and the data travel
                    // together as one indented JSON system message.
                    var content = new HtmlConvertRequest() { TemplateId = "frame-data-chart-nyt", Content = chartData };
                    var jsonContent = JsonConvert.SerializeObject(content, Formatting.Indented);
                    var messages = new[]
                    {
                        new ChatMessage(ChatMessageRole.System, jsonContent)
                    };
                    chatRequest.Messages = messages;
                    chatRequest.Model = "glm";

                    OfficeAIAPI api = new OfficeAIAPI(Static.LocalData.Token);
                    // A client factory built with a five-minute span replaces the default one for
                    // this call alone.
                    api.HttpClientFactory = new MyHttpClientFactory(TimeSpan.FromMinutes(5));
                    api.ApiUrlFormat = Static.ConnectionManager.GetGenUrl() + "HtmlConvert";
                    var chartHtml = "";
                    // The streamed chunks build up in chartHtml through the ref argument. The same
                    // text is pushed to the visible message while it arrives, and after the stream
                    // it becomes the WebView content.
                    await api.Chat.StreamChatAsync(chatRequest, async (ChatResult res) =>
                    {
                        var think = res.ReadThink();
                        if (!string.IsNullOrEmpty(think)) _ui.UpdateThinkingMessage(think);
                        _ui.UpdateMessage(res.Read(ref chartHtml));
                    });
                    // An empty final HTML leaves result false and adds no WebView message,
                    // although the streamed text may already be visible.
                    if (!string.IsNullOrEmpty(chartHtml))
                    {
                        var chat = new AlreFen.ChatMessage
                        {
                            Role = RoleType.Assistant,
                            MsgType = MsgType.AssisWebView,
                            Content = "分析图已生成",
                            Html = chartHtml
                        };

                        _ui.AddAssistantMessage(chat);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    // The log label names a bar chart and omits the input data, unlike the other
                    // functions' log entries.
                    CommonUtils.LogError(ex.Message, "生成柱状图");
                }
            }
            else
            {
                // The notice text is the knowledge-graph one also used in ViewKG.
                _ui.UpdateMessage("自定义模型暂不支持生成知识图谱");
            }
            _ui.SetLoadingStatus(false);
            return result;
        }
    }
}
