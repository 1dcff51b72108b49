/*
 * Holds one topic-log record as a DataTable with six typed columns and a single row, which
 * LogTopic can pass straight to a data adapter for insertion.
 */
using System;
using System.Data;


namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    public class TopicData : DataTable
    {
        public DateTime Timestamp
        {
            // Every property reads or writes Rows[0]. A value that was never set is DBNull, so
            // reading it throws InvalidCastException.
            get { return (DateTime) this.Rows[0]["Timestamp"]; }
            set { this.Rows[0]["Timestamp"] = value; }
        }

        public String IPAddress
        {
            get { return (String) this.Rows[0]["IPAddress"]; }
            set { this.Rows[0]["IPAddress"] = value; }
        }

        public String TopicID
        {
            get { return (String) this.Rows[0]["TopicID"]; }
            set { this.Rows[0]["TopicID"] = value; }
        }

        public String ProjectID
        {
            get { return (String) this.Rows[0]["ProjectID"]; }
            set { this.Rows[0]["ProjectID"] = value; }
        }

        public String Referrer
        {
            get { return (String) this.Rows[0]["Referrer"]; }
            set { this.Rows[0]["Referrer"] = value; }
        }

        public int EventType
        {
            get { return (int) this.Rows[0]["EventType"]; }
            set { this.Rows[0]["EventType"] = value; }
        }

        public TopicData()
        {
            this.Columns.Add("Timestamp", typeof(DateTime));
            this.Columns.Add("IPAddress", typeof(String));
            this.Columns.Add("TopicID", typeof(String));
            this.Columns.Add("ProjectID", typeof(String));
            this.Columns.Add("Referrer", typeof(String));
            this.Columns.Add("EventType", typeof(Int32));
            // Adding the row here gives it the Added state, and that state is what makes the
            // adapter insert it.
            this.Rows.Add();
        }
    }
}
