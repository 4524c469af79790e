/*
 * Runs WebDownloader's blocking, asynchronous, posting and control calls against a TestServer, and
 * checks results, events and what the server recorded. Each test gets a fresh server because xUnit
 * builds a new instance for every test and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using App.Synchronization;
using TormeBex.API.Args;
using Xunit;

namespace App.Tests
{
    public class WebDownloaderTests : IDisposable
    {
        private readonly TestServer server = new TestServer();

        public void Dispose()
        {
            server.Dispose();
        }

        private static byte[] Bytes(Stream stream)
        {
            var copy = new MemoryStream();
            // Copying starts from the stream's current position, so equality with the body shows
            // the returned streams start at their beginning.
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        [Fact]
        public void FetchFetchToAndProbeBringBackThePage()
        {
            var downloader = new WebDownloader();

            var fetched = downloader.Fetch(server.Url + "data");
            var target = new MemoryStream();
            var filled = downloader.FetchTo(server.Url + "data", target);
            var probed = downloader.Probe(server.Url + "data");

            Assert.True(fetched.Success);
            Assert.Equal(TestServer.Body, Bytes(fetched.Stream));
            Assert.True(filled.Success);
            // FetchTo fills and returns the caller's own stream rather than a new one.
            Assert.Same(target, filled.Stream);
            Assert.Equal(TestServer.Body, target.ToArray());
            Assert.True(probed.Success);
            // Only the first request recorded, the one made by Fetch, is checked for its method.
            Assert.Equal("GET", server.Requests.Take().HttpMethod);
        }

        [Fact]
        public void MissingPageAndClosedPortComeBackAsErrors()
        {
            var downloader = new WebDownloader();

            var missing = downloader.Fetch(server.Url + "missing");
            // A port that was found free and then released has no listener, so the connection
            // fails.
            var closed = downloader.Probe("http://127.0.0.1:" + TestServer.FreePort() + "/");

            Assert.False(missing.Success);
            // A 404 comes back as a WebException whose response carries the status, not as a
            // successful empty result.
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)Assert.IsType<WebException>(missing.Error).Response).StatusCode);
            Assert.False(closed.Success);
            Assert.IsType<WebException>(closed.Error);
        }

        [Fact]
        public void AsyncFetchRaisesDownloadCompletedAndProgressEndsAtTheTotal()
        {
            // A 4096-byte buffer against the 60000-byte body takes about 15 reads (60000 / 4096 is
            // about 14.6), which is why more than two progress reports are expected.
            var downloader = new WebDownloader { BufferSize = 4096 };
            var progress = new List<ProgressEventArgs>();
            DownloadCompletedEventArgs completed = null;
            var done = new ManualResetEvent(false);
            downloader.ProgressChanged += (sender, e) => progress.Add(e);
            downloader.DownloadCompleted += (sender, e) =>
            {
                completed = e;
                done.Set();
            };

            downloader.FetchAsync(server.Url + "data");

            Assert.True(done.WaitOne(10000));
            Assert.True(completed.Success);
            Assert.Equal(TestServer.Body, Bytes(completed.Stream));
            // The first report comes before any byte, with Received 0. The last must show Received
            // and Total both equal to the body length.
            Assert.Equal(0, progress[0].Received);
            Assert.True(progress.Count > 2);
            Assert.Equal(TestServer.Body.Length, progress[progress.Count - 1].Received);
            Assert.Equal(TestServer.Body.Length, progress[progress.Count - 1].Total);
        }

        [Fact]
        public void PausedDownloadHoldsUntilResume()
        {
            var downloader = new WebDownloader();
            var done = new ManualResetEvent(false);
            downloader.DownloadCompleted += (sender, e) => done.Set();

            // Pausing before the fetch must hold the download, shown by no completion within 500
            // ms, until Resume.
            downloader.Pause();
            downloader.FetchAsync(server.Url + "data");

            Assert.False(done.WaitOne(500));
            downloader.Resume();
            Assert.True(done.WaitOne(10000));
        }

        [Fact]
        public void CancelledDownloadClosesTheTargetAndRaisesFinished()
        {
            var downloader = new WebDownloader { BufferSize = 1024 };
            bool finished = false;
            // The first progress report cancels, so the download stops while FetchTo is still
            // reading.
            downloader.ProgressChanged += (sender, e) => downloader.Cancel();
            downloader.Finished += (sender, e) => finished = true;
            var target = new MemoryStream();

            downloader.FetchTo(server.Url + "data", target);

            Assert.True(finished);
            // A closed MemoryStream reports CanWrite as false, so this shows the target was
            // closed.
            Assert.False(target.CanWrite);
            // The cancel stays in force, so a later fetch on the same downloader fails too.
            Assert.False(downloader.Fetch(server.Url + "data").Success);
        }

        [Fact]
        public void PostsDeliverABodyLargerThanTheBufferWhole()
        {
            var downloader = new WebDownloader { BufferSize = 1000 };
            // At 3500 bytes, the body is three and a half times the 1000-byte buffer, so it must
            // be sent in several pieces to arrive whole.
            byte[] body = TestServer.Pattern(3500);
            var target = new MemoryStream();

            var posted = downloader.Post(server.Url + "echo", body);
            var reply = downloader.PostForResult(server.Url + "echo", body);
            var filled = downloader.PostTo(server.Url + "echo", body, target);

            Assert.True(posted.Success);
            Assert.True(reply.Success);
            Assert.True(filled.Success);
            // Only the first request's method, the one from Post, is checked.
            Assert.Equal("POST", server.Requests.Take().HttpMethod);
            // There is one recorded body per post, in the order sent, and each must be the full
            // 3500 bytes.
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(body, server.Bodies.Take());
            }
            Assert.Equal(body, Bytes(reply.Stream));
            Assert.Equal(body, target.ToArray());
        }

        [Fact]
        public void AbortedPostSendsNothing()
        {
            var downloader = new WebDownloader();
            downloader.Abort();

            var result = downloader.PostForResult(server.Url + "echo", TestServer.Pattern(100));

            Assert.False(result.Success);
            // An aborted call fails with no error, unlike a failed request, which carries a
            // WebException.
            Assert.Null(result.Error);
            // The request's headers may go out before the abort check; no byte of the body does.
            while (server.Bodies.TryTake(out var received, 500))
            {
                // Every body the server recorded must be empty. The loop ends once 500 ms pass
                // with nothing more.
                Assert.Empty(received);
            }
        }

        [Fact]
        public void RelativeUrlGoesToBaseAddressWithTheHeaders()
        {
            var downloader = new WebDownloader { BaseAddress = server.Url };
            downloader.Headers["X-Test"] = "stand-in";

            // The relative "data" is joined to a BaseAddress that ends in "/", giving the path
            // "/data".
            var result = downloader.Fetch("data");

            Assert.True(result.Success);
            var request = server.Requests.Take();
            Assert.Equal("/data", request.Url.AbsolutePath);
            Assert.Equal("stand-in", request.Headers["X-Test"]);
        }

        [Fact]
        public void Base64UrlEncodeEscapesSpacesAndUnsafeBytesOnly()
        {
            // A space becomes '+', and a byte outside the safe set becomes '%' and two lowercase
            // hex digits, so 0xC3 gives "%c3".
            Assert.Equal("a+b%c3", WebDownloader.UrlEncode(new byte[] { (byte)'a', (byte)' ', (byte)'b', 0xC3 }));
            // The string is encoded as UTF-8 first. é is the bytes C3 A9, hence "%c3%a9".
            Assert.Equal("a+b%c3%a9", WebDownloader.UrlEncode("a b\u00e9"));
            // Letters, digits and the characters - _ . ( ) ! * pass through unchanged.
            Assert.Equal("Safe-text_1.(ok)!*", WebDownloader.UrlEncode("Safe-text_1.(ok)!*"));
            // A null string gives null, not an empty string.
            Assert.Null(WebDownloader.UrlEncode((string)null));
        }
    }
}
