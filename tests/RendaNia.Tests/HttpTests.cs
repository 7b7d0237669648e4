/*
 * Tests the JsonCommon HTTP helpers and MyWebClient against a LocalServer on loopback. Each
 * handler picks the status and body, often echoing what it received, so a test can check what was
 * sent as well as what was returned. Some tests close the server first to see how a refused
 * connection is handled.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RaltaVia.Common;
using WpfApp1;
using Xunit;
using ZalneRia.Model;

namespace RendaNia.Tests
{
    public class HttpTests
    {
        [Fact]
        public async Task DoJSONGetAsyncReturnsTheBodyOnlyOnSuccess()
        {
            // Kept outside the using block so it can be requested after the server is closed.
            string url;
            using (var server = new LocalServer(c => LocalServer.Reply(c, c.Request.Url.AbsolutePath == "/ok" ? 200 : 500, "{\"a\":1}")))
            {
                Assert.Equal("{\"a\":1}", await JsonCommon.DoJSONGetAsync(server.Url + "ok"));
                // A 500 reply gives an empty string instead of the body.
                Assert.Equal(string.Empty, await JsonCommon.DoJSONGetAsync(server.Url + "fail"));
                url = server.Url;
            }
            // A refused request fails with the client's own error, not one wrapped by a blocking wait.
            await Assert.ThrowsAsync<HttpRequestException>(() => JsonCommon.DoJSONGetAsync(url));
        }

        [Fact]
        public async Task DoJSONGetSendsRefererAndReturnsAFailedStatus()
        {
            // The body echoes the Referer header, which shows that DoJSONGet sent it.
            using (var server = new LocalServer(c => LocalServer.Reply(c, 404, "missing " + c.Request.Headers["Referer"])))
            {
                var reply = await JsonCommon.DoJSONGet(server.Url, "http://comic.example/page");
                // A 404 comes back in the reply instead of being thrown.
                Assert.Equal(HttpStatusCode.NotFound, reply.ResponsStatusCode);
                Assert.Equal("missing http://comic.example/page", reply.ResponsContent);
            }
        }

        [Fact]
        public async Task DoJSONPostSendsTheTokenAndTheSerializedData()
        {
            // The handler sets both values on the listener task. The response is closed only after
            // the handler returns, so both are set before the awaited reply arrives.
            string auth = null, body = null;
            using (var server = new LocalServer(c =>
            {
                auth = c.Request.Headers["Authorization"];
                body = new StreamReader(c.Request.InputStream).ReadToEnd();
                LocalServer.Reply(c, 201, "created");
            }))
            {
                var data = new Questions { question = "Q", answer = 2 };
                var reply = await JsonCommon.DoJSONPost(server.Url, JsonCommon.CreatePostData(typeof(Questions), data), "secret");
                Assert.Equal(HttpStatusCode.Created, reply.ResponsStatusCode);
                Assert.Equal("created", reply.ResponsContent);
                Assert.Equal("Bearer secret", auth);
                // The posted body must be exactly what CreateJsonData gives for the same object.
                Assert.Equal(JsonCommon.CreateJsonData(typeof(Questions), data), body);
                Assert.Contains("\"question\":\"Q\"", body);
            }
        }

        [Fact]
        public void PostFormPostsTheFormAndGivesEmptyWhenRefused()
        {
            string url;
            using (var server = new LocalServer(c =>
            {
                string form = new StreamReader(c.Request.InputStream).ReadToEnd();
                LocalServer.Reply(c, 200, c.Request.ContentType + "|" + form);
            }))
            {
                url = server.Url;
                // The echo shows the form content type and the body, with the non-ASCII keyword
                // arriving as it was given.
                Assert.Equal("application/x-www-form-urlencoded|m=dictionary&keyword=ねこ", JsonCommon.PostForm(url, "m=dictionary&keyword=ねこ"));
            }
            // Once the server is closed, PostForm returns an empty string instead of throwing.
            Assert.Equal(string.Empty, JsonCommon.PostForm(url, "m=dictionary"));
        }

        [Fact]
        public void MyWebClientKeepsTheAddressAfterARedirect()
        {
            using (var server = new LocalServer(c =>
            {
                if (c.Request.Url.AbsolutePath == "/comic")
                {
                    // Redirect answers with a 302 to /truyen/comic, which the client follows.
                    c.Response.Redirect(c.Request.Url.GetLeftPart(System.UriPartial.Authority) + "/truyen/comic");
                }
                else
                {
                    LocalServer.Reply(c, 200, "page");
                }
            }))
            {
                var w = new MyWebClient();
                Assert.Equal("page", w.DownloadString(server.Url + "comic"));
                Assert.Equal(server.Url + "truyen/comic", w.ResponseUri.AbsoluteUri);
            }
        }
    }
}
