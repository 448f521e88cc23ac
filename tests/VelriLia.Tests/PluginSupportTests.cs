/*
 * Covers two OfficeAI helpers: turning markdown headings into a Theme tree, and the timeout from
 * MyHttpClientFactory reaching OfficeAIAPI's streaming chat.
 */
using OfficeAI;
using OfficeAI.Chat;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using VelriLia.Common.Utils;
using Xunit;

namespace VelriLia.Tests
{
    public class PluginSupportTests
    {
        [Fact]
        public void MarkdownHeadingsBecomeTheThemeTree()
        {
            // The first level-1 heading becomes the root; later level-2 and level-1 headings
            // become its children, level-3 headings nest under the preceding level-2, and body
            // text is ignored.
            var theme = CommonUtils.ParseMarkdownToTheme("# 人工智能\n说明文字\n## 机器学习\n### 监督学习\n### 无监督学习\n## 深度学习\n# 另一个主题");
            Assert.Equal("人工智能", theme.ThemeName);
            Assert.Equal(new[] { "机器学习", "深度学习", "另一个主题" }, theme.SubThemes.Select(t => t.ThemeName));
            Assert.Equal(new[] { "监督学习", "无监督学习" }, theme.SubThemes[0].SubThemes.Select(t => t.ThemeName));
            // Text without headings still returns a Theme, with no sub-themes.
            Assert.Empty(CommonUtils.ParseMarkdownToTheme("no headings").SubThemes);
        }

        [Fact]
        public async Task FactoryTimeoutReachesChatRequests()
        {
            // This listener accepts connections but never answers, so the request can only end by
            // timing out.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var api = new OfficeAIAPI("key")
                {
                    ApiUrlFormat = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/v1/chat/completions",
                    HttpClientFactory = new MyHttpClientFactory(TimeSpan.FromMilliseconds(500))
                };
                var watch = Stopwatch.StartNew();
                var request = new ChatRequest { Model = "m", Messages = new[] { new ChatMessage(ChatMessageRole.User, "hi") } };
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => api.Chat.StreamChatAsync(request, r => { }));
                // Cancelling well under five seconds shows the factory's 500 ms timeout applied
                // rather than a longer default.
                Assert.True(watch.ElapsedMilliseconds < 5000);
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
