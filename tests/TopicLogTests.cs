/*
 * Tests LiveHelpKeyController's topic logging against a SQL endpoint on a local port, along with
 * its connection failure, console logging and exception helpers. The server starts once and is
 * shared by every test that reads smServer.Value, so rows stay between tests in one run.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using TELTATRO.LiveHelpFlareIntegrationKit;
using TELTATRO.LiveHelpKeyKit;
using Xunit;

namespace LiveHelp.Tests
{
    /// <summary>
    /// Against the SQL Server stand-in on the port that test.sh's Kerberos realm holds a service
    /// principal for (LIVEHELP_SQL_PORT).
    /// </summary>
    public class TopicLogTests
    {
        /// <summary>
        /// Lazy delays the start until a test first reads Value; the connection failure test never
        /// reads it.
        /// </summary>
        static readonly Lazy<SqlServer.TdsServer> smServer = new Lazy<SqlServer.TdsServer>(() =>
        {
            var server = new SqlServer.TdsServer(Port);
            server.Start();
            return server;
        });

        /// <summary>
        /// Falls back to 14330 when LIVEHELP_SQL_PORT is unset; int.Parse throws if the variable
        /// holds something other than a number.
        /// </summary>
        static int Port => int.Parse(Environment.GetEnvironmentVariable("LIVEHELP_SQL_PORT") ?? "14330");

        /// <summary>
        /// Exposes the protected LogLine, LogWarning and RaiseException helpers, and targets port 1
        /// on loopback, where the connection test expects Connect to fail.
        /// </summary>
        class Controller : LiveHelpKeyController
        {
            public Controller() : base("127.0.0.1,1", "LiveHelp")
            {
            }

            public void Log(string format, params object[] args)
            {
                LogLine(format, args);
                LogWarning(format, args);
            }

            public void Raise(string format, params object[] args) => RaiseException(format, args);
        }

        static TopicData Topic(string topic)
        {
            return new TopicData { Timestamp = new DateTime(2026, 12, 13, 10, 30, 15), IPAddress = "10.1.2.3", TopicID = topic, ProjectID = "Sample", Referrer = "http://127.0.0.1/", EventType = 2 };
        }

        [Fact]
        public void LogTopicInsertsEachNewRowOnceAndGetTopicsReadsThemBack()
        {
            _ = smServer.Value;
            using (var controller = new LiveHelpKeyController("127.0.0.1," + Port, "LiveHelp"))
            {
                controller.Connect();
                // Rows already stored by earlier tests or runs are counted and skipped, so only
                // this test's inserts are compared.
                int before = controller.GetTopics().Rows.Count;
                TopicData first = Topic("/Content/Welcome.htm");
                controller.LogTopic(first);
                controller.LogTopic(Topic("/Content/Installing.htm"));
                // Logging the same TopicData again must not add a row: the assertion expects two
                // new rows, not three.
                controller.LogTopic(first);
                DataRow[] rows = controller.GetTopics().Rows.Cast<DataRow>().Skip(before).ToArray();

                Assert.Equal(new[] { "/Content/Welcome.htm", "/Content/Installing.htm" }, rows.Select(r => (string)r["TopicID"]));
                Assert.Equal(new DateTime(2026, 12, 13, 10, 30, 15), rows[0]["Timestamp"]);
                Assert.Equal("10.1.2.3", rows[0]["IPAddress"]);
                Assert.Equal("Sample", rows[1]["ProjectID"]);
                Assert.Equal("http://127.0.0.1/", rows[0]["Referrer"]);
                Assert.Equal(2, rows[1]["EventType"]);
            }
        }

        [Fact]
        public void ConnectToAServerThatIsNotThereThrows()
        {
            using (var controller = new Controller())
            {
                Assert.ThrowsAny<Exception>(() => controller.Connect());
            }
        }

        [Fact]
        public void SubclassesLogFormattedOnlyWithArgumentsAndRaiseKeyExceptions()
        {
            var output = new StringWriter();
            TextWriter original = Console.Out;
            Console.SetOut(output);
            try
            {
                // With arguments the text is formatted to "3 views". Without them "{braces}" must
                // come out literally, which a format call would reject. Console.Out is restored in
                // finally so a throwing call does not leave later output captured.
                new Controller().Log("{0} views", 3);
                new Controller().Log("{braces} kept");
            }
            finally
            {
                Console.SetOut(original);
            }
            var exception = Assert.Throws<LiveHelpKeyException>(() => new Controller().Raise("Key {0} refused", "K1"));

            Assert.Equal(new[] { "[Output] 3 views", "[Warning] LiveHelp LiveHelpKeyController: 3 views", "[Output] {braces} kept", "[Warning] LiveHelp LiveHelpKeyController: {braces} kept" },
                output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal("Key K1 refused", exception.Message);
            Assert.Equal(-1, exception.Code);
        }
    }
}
