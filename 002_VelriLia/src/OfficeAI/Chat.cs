/*
 * Sends OpenAI-style chat requests and reads the streamed replies. ChatEndpoint is built by
 * OfficeAIAPI, which passes itself in, and reads the address, key and client factory from it on
 * each call. StreamChatAsync posts a ChatRequest and reads the response as server-sent events. It
 * deserializes each data line into a ChatResult and hands it to the caller's handler. ChatResult
 * reads the first choice's delta through Helper. ChatMessageRole allows only the fixed role
 * strings "system" and "user".
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace OfficeAI.Chat
{
    public class ChatEndpoint
    {
        private readonly OfficeAIAPI api;

        internal ChatEndpoint(OfficeAIAPI api)
        {
            this.api = api;
        }

        /// <summary>
        /// Posts the request as a stream and calls the handler once for each server-sent event, until [DONE]
        /// or until the token is cancelled.
        /// </summary>
        public async Task StreamChatAsync(ChatRequest request, Action<ChatResult> resultHandler, CancellationToken cancellationToken = default)
        {
            // The reader below expects server-sent event lines, so any Stream value the caller set
            // is overwritten.
            request.Stream = true;
            // With a factory, the client gets the factory's timeout. Without one, the timeout is
            // infinite, so a long stream is not cut off. The client is disposed after each call.
            using (var client = api.HttpClientFactory?.CreateClient() ?? new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
            using (var message = new HttpRequestMessage(HttpMethod.Post, api.ApiUrlFormat))
            {
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", api.ApiKey);
                message.Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                // ResponseHeadersRead returns once the headers arrive, so the body can be read
                // while it is still streaming.
                using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // The error body goes into the message, giving for example "401
                        // Unauthorized: " followed by the server's text.
                        throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {await response.Content.ReadAsStringAsync().ConfigureAwait(false)}");
                    }
                    using (var reader = new StreamReader(await response.Content.ReadAsStreamAsync().ConfigureAwait(false)))
                    {
                        string line;
                        while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
                        {
                            // Blank separator lines and any line not starting with "data:" are
                            // skipped.
                            if (!line.StartsWith("data:")) continue;
                            // For example, "data: {...}" becomes "{...}": Substring(5) drops
                            // "data:" and Trim drops the space.
                            var data = line.Substring(5).Trim();
                            // "[DONE]" ends the loop without a handler call and before the
                            // cancellation check.
                            if (data == "[DONE]") break;
                            // Cancellation is checked once per event, before it is handed on, and
                            // throws OperationCanceledException.
                            cancellationToken.ThrowIfCancellationRequested();
                            // After ConfigureAwait(false), the handler may not run on the caller's
                            // thread.
                            resultHandler(JsonConvert.DeserializeObject<ChatResult>(data));
                        }
                    }
                }
            }
        }
    }

    public class ChatRequest
    {
        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("messages")]
        public IList<ChatMessage> Messages { get; set; }

        [JsonProperty("stream")]
        public bool Stream { get; set; }
    }

    public class ChatMessageRole
    {
        private readonly string value;

        /// <summary>
        /// The private constructor means only the two static instances exist.
        /// </summary>
        private ChatMessageRole(string value)
        {
            this.value = value;
        }

        public static ChatMessageRole System { get; } = new ChatMessageRole("system");

        public static ChatMessageRole User { get; } = new ChatMessageRole("user");

        public override string ToString()
        {
            return value;
        }
    }

    public class ChatMessage
    {
        public ChatMessage()
        {
        }

        public ChatMessage(ChatMessageRole role, string content)
        {
            // The role is stored as its string, for example "user".
            Role = role.ToString();
            Content = content;
        }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// Left out of the JSON when null, so request messages carry no reasoning field.
        /// </summary>
        [JsonProperty("reasoning_content", NullValueHandling = NullValueHandling.Ignore)]
        public string ReasoningContent { get; set; }
    }

    /// <summary>One streamed chunk of a reply.</summary>
    public class ChatResult
    {
        [JsonProperty("choices")]
        public IList<ChatChoice> Choices { get; set; }

        /// <summary>The reasoning text of this chunk (Helper.GetThinkingText).</summary>
        public string ReadThink()
        {
            return Helper.GetThinkingText(this);
        }

        /// <summary>Appends this chunk's content to the text so far and returns only this chunk's content (Helper.ExtractChatContent).</summary>
        public string Read(ref string text)
        {
            return Helper.ExtractChatContent(this, ref text);
        }
    }

    public class ChatChoice
    {
        /// <summary>
        /// Each streamed chunk carries its partial message under "delta".
        /// </summary>
        [JsonProperty("delta")]
        public ChatMessage Delta { get; set; }
    }
}
