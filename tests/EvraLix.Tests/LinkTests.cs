/*
 * Exercises the program's outside links against local endpoints: the TCP logger connection against
 * a loopback TcpListener, the form-encoded HTTP post against an HttpListener, and the wait, kill
 * and defer timing of TimeoutTask. Each network test takes a port picked by the operating system
 * and releases it in a finally block or a using block.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using EvraLix.Containers;
using EvraLix.Events;
using EvraLix.Exceptions;
using EvraLix.ExternalCommunications;
using EvraLix.Registration;
using EvraLix.Settings;
using EvraLix.Telegrams.Tasks;
using Xunit;

namespace EvraLix.Tests
{
    public class LinkTests
    {
        [Fact]
        public void TcpLoggerPassesFramesBothWays()
        {
            // Port 0 makes the operating system pick a free port, which is read back and written
            // into the global logger settings before the logger opens.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            GlobalSettings.Default.LoggerAddress = "127.0.0.1";
            GlobalSettings.Default.LoggerPort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            var connectionState = new ConnectionState();
            var logger = new MBusTcpLoggerCommunication(connectionState);
            var received = new BlockingCollection<CommunicationEventArgs>();
            // Events are gathered in a BlockingCollection, so this thread can wait with a timeout
            // for data raised on another thread.
            logger.DataReceived += (sender, args) => received.Add((CommunicationEventArgs)args);
            try
            {
                logger.Open();
                // AcceptTcpClient blocks until the logger, opened on the line above, connects.
                using (TcpClient loggerSide = listener.AcceptTcpClient())
                {
                    NetworkStream stream = loggerSide.GetStream();
                    stream.Write(new byte[] { 0xE5 }, 0, 1);

                    CommunicationEventArgs args;
                    // TryTake waits up to 5000 ms; the single byte must arrive as monitoring
                    // receive data and turn the connection state to ok.
                    Assert.True(received.TryTake(out args, 5000), "no data received");
                    Assert.Equal(DataMode.DataModeMonitoringRxData, args.DataMode);
                    Assert.Equal(new byte[] { 0xE5 }, args.ReceivedData);
                    Assert.Equal(ConnectionStateEnum.ConnectionOk, connectionState.State);

                    byte[] request = { 0x10, 0x5B, 0x01, 0x5C, 0x16 };
                    logger.SendData(request);
                    var buffer = new byte[16];
                    stream.ReadTimeout = 5000;
                    int count = 0;
                    // One Read may return fewer bytes than were sent, so the loop gathers all
                    // five; ReadTimeout makes a stalled read throw instead of hanging.
                    while (count < request.Length)
                    {
                        count += stream.Read(buffer, count, buffer.Length - count);
                    }
                    Assert.Equal(request, buffer.Take(count));

                    // a frame the logger cannot take is refused, not dropped
                    Assert.Throws<TelegramInputException>(() => logger.SendData(new byte[256]));
                }
            }
            finally
            {
                // The logger is closed and the listener stopped even when an assertion above
                // fails.
                logger.Close();
                listener.Stop();
            }
        }

        /// <summary>
        /// The port is learned by briefly binding a listener to port 0; it is free only until some
        /// other process takes it.
        /// </summary>
        private static string FreePrefix()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public void HttpPostSendsTheFieldsEncodedAndThrowsOnServerError()
        {
            string prefix = FreePrefix();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(prefix);
                server.Start();
                // The fields cover a non-ASCII letter, a space, an ampersand, a plus, an at sign
                // and a null value.
                var fields = new PostParamCollection { new PostParam("name", "Jörg & Co"), new PostParam("email", "a+b@example.org"), new PostParam("title", null) };

                // Answer runs on its own task because GetContext blocks until doPost sends, and
                // doPost blocks this thread.
                Task<string> body = Task.Run(() => Answer(server, 200));
                new HttpPost(prefix + "register.php").doPost(fields);
                // The expected body is the fields joined in order: ö as UTF-8 %C3%B6, space as
                // %20, & as %26, + as %2B, @ as %40, and null as an empty value.
                Assert.Equal("name=J%C3%B6rg%20%26%20Co&email=a%2Bb%40example.org&title=", body.Result);

                Task<string> failing = Task.Run(() => Answer(server, 500));
                // A 500 status must surface as a WebException; waiting on the task afterwards
                // makes sure its request assertions ran before the listener is disposed.
                Assert.Throws<WebException>(() => new HttpPost(prefix + "register.php").doPost(fields));
                failing.Wait();
            }
        }

        /// <summary>
        /// Answer takes exactly one request, checks that it is a form-encoded POST, reads the whole
        /// body, replies with the given status and returns the body.
        /// </summary>
        private static string Answer(HttpListener server, int status)
        {
            HttpListenerContext context = server.GetContext();
            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.Equal("application/x-www-form-urlencoded", context.Request.ContentType);
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.StatusCode = status;
            context.Response.Close();
            return body;
        }

        [Fact]
        public void TimeoutTaskTimesOutUnlessKilledAndStartsAgainWhenDeferred()
        {
            var meter = new Meter { Baudrate = 300 };    // 330 bits at 300 baud + 500 ms = 1100 + 500 ms

            var timeout = new TimeoutTask(meter);
            var watch = Stopwatch.StartNew();
            timeout.CheckTimeout();
            Assert.True(timeout.TimeoutOccurs);
            // The range allows scheduling slack around the expected 1600 ms.
            Assert.InRange(watch.ElapsedMilliseconds, 1500, 4000);

            var killed = new TimeoutTask(meter);
            // CheckTimeout blocks, so it runs on a task; KillTimeout after 100 ms must end that
            // wait within 300 ms, with no timeout flagged.
            Task waiting = Task.Run(() => killed.CheckTimeout());
            Thread.Sleep(100);
            killed.KillTimeout();
            Assert.True(waiting.Wait(300));
            Assert.False(killed.TimeoutOccurs);

            var deferred = new TimeoutTask(meter);
            watch.Restart();
            waiting = Task.Run(() => deferred.CheckTimeout());
            // The timeout is deferred 400 ms in, so at 700 ms the wait must still be running, and
            // it must end with a timeout no earlier than 1900 ms in total.
            Thread.Sleep(400);
            deferred.DeferTimeout();
            Assert.False(waiting.Wait(300));
            waiting.Wait();
            Assert.True(deferred.TimeoutOccurs);
            Assert.True(watch.ElapsedMilliseconds >= 1900);
        }
    }
}
