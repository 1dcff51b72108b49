// The topic-log example: logs two topic views through LiveHelpKeyController and prints the rows
// read back.
using System;
using System.Data;
using TELTATRO.LiveHelpFlareIntegrationKit;

namespace Example
{
    public static class TopicLog
    {
        public static int Run(string server, string database)
        {
            // The using block disposes the controller even when Connect, LogTopic or GetTopics
            // throws. The exception then leaves Run, so 0 is returned only after a full run.
            using (LiveHelpKeyController controller = new LiveHelpKeyController(server, database))
            {
                controller.Connect();
                string[] topics = { "/Content/Welcome.htm", "/Content/Installing.htm" };
                foreach (string topic in topics)
                {
                    // Both views share every field except TopicID: the current local time, the
                    // loopback address, project "Sample", referrer "topiclog" and event type 1.
                    TopicData data = new TopicData();
                    data.Timestamp = DateTime.Now;
                    data.IPAddress = "127.0.0.1";
                    data.TopicID = topic;
                    data.ProjectID = "Sample";
                    data.Referrer = "topiclog";
                    data.EventType = 1;
                    controller.LogTopic(data);
                }
                foreach (DataRow row in controller.GetTopics().Rows)
                {
                    // Each row prints as its column values joined by " | ".
                    Console.WriteLine(string.Join(" | ", row.ItemArray));
                }
            }
            return 0;
        }
    }
}
