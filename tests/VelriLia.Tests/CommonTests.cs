/*
 * Exercises the VelriLia.Common helpers that need no screen. It checks DOT graph text built from
 * "head|tail|relation" strings and from a KnowledgeGraph, line-based ReqParameter parsing, JSON
 * HtmlConvertRequest parsing and the text taken from stream results. It also covers downloads that
 * fail on an error status, and the licence check against the StandIn service, whose static
 * constructor starts the service and points the settings at it.
 */
using System.Collections.Generic;
using VelriLia.Common;
using VelriLia.Common.Utils;
using Xunit;

namespace VelriLia.Tests
{
    public class CommonTests
    {
        [Fact]
        public void TripletsBecomeDotInBothForms()
        {
            // The empty string and the line with no separators go in beside one good triplet;
            // because the result must equal the graph-built one, both are dropped without leaving
            // any trace in the output.
            var fromStrings = ConvertUtils.ConvertToDotFormat(new[] { "张三|李四|朋友", "", "坏行" });
            var graph = new KnowledgeGraph { Triplets = new Triplets { Triplet = new List<Triplet> { new Triplet { Head = "张三", Tail = "李四", Relation = "朋友" } } } };
            var fromGraph = ConvertUtils.ConvertToDot(graph);
            Assert.Contains("\"张三\" -> \"李四\" [label=\"朋友\"];", fromStrings);
            Assert.Equal(fromStrings, fromGraph);
            // A graph with no triplets still yields text, the placeholder message, rather than an
            // empty graph.
            Assert.Contains("暂无数据", ConvertUtils.ConvertToDot(new KnowledgeGraph()));
            // A null graph and an empty string array must produce the same DOT text.
            Assert.Equal(ConvertUtils.ConvertToDot(null), ConvertUtils.ConvertToDotFormat(new string[0]));
        }

        [Fact]
        public void ReqParameterParsesLinesAndRefusesTooFew()
        {
            // Six newline-separated fields, in order: user name, numeric id, token, app id, filter
            // score and temperature.
            var p = ReqParameter.FromString("张三\n1001\ntoken-x\napp-1\n0.5\n0.7");
            Assert.Equal(("张三", 1001, "token-x", "app-1", 0.5, 0.7), (p.UserName, p.UserId, p.Token, p.AppId, p.FilterScore, p.Temperature));
            // With only five lines the parser returns null instead of a partly filled object.
            Assert.Null(ReqParameter.FromString("张三\n1001\ntoken-x\napp-1\n0.5"));
        }

        [Fact]
        public void HtmlConvertRequestReadsJsonAndKeepsDefaultProvider()
        {
            var r = HtmlConvertRequest.FromString("{\"TemplateId\":\"t1\",\"Content\":\"# 标题\",\"Format\":\"html\"}");
            // Provider is absent from the JSON, so the default "openai" must survive
            // deserialisation.
            Assert.Equal(("openai", "t1", "# 标题", "html"), (r.Provider, r.TemplateId, r.Content, r.Format));
        }

        [Fact]
        public void ResultTextIsFirstChoiceDeltaOrEmpty()
        {
            Assert.Equal("你好", ResultHelper.GetResultString(new StreamResult("你好")));
            // A result with null content but reasoning text yields "" rather than the reasoning.
            Assert.Equal("", ResultHelper.GetResultString(new StreamResult(null, "思考", true)));
            // An empty Choices array gives "" instead of an index error.
            Assert.Equal("", ResultHelper.GetResultString(new StreamResult("x") { Choices = new Choice[0] }));
        }

        [Fact]
        public async System.Threading.Tasks.Task DownloadWithAnErrorStatusFailsAndWritesNoFile()
        {
            var file = System.IO.Path.Combine(StandIn.Folder, "out.docx");
            // These paths are not served by the StandIn service, so both helpers must throw
            // HttpRequestException.
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => HttpHelper.ConvertPdf2WordAsync(StandIn.Url + "missing.docx", file));
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => HttpHelper.ConvertDoc2OfdAsync(StandIn.Url + "missing.ofd", file));
            // A failed download must leave no partial file at the target path.
            Assert.False(System.IO.File.Exists(file));
        }

        [Fact]
        public async System.Threading.Tasks.Task LicenceCheckFailsBecauseTheServerRefuses()
        {
            StandIn.Reset();
            // With nothing signed in, the check fails after its retries.
            Assert.False(await InfoUtils.VerifyUserRetry());
            StandIn.SignedIn();
            // Even with a saved sign-in the service refuses, so the call with these arguments also
            // returns false.
            Assert.False(await InfoUtils.VerifyUserRetry(false, false, 8));
        }
    }
}
