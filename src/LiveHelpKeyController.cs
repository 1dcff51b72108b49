/*
 * Wraps one SQL Server connection for reading and writing topic log rows. The constructor only
 * stores the server and database names. Connect must be called before GetTopics or LogTopic,
 * because both use the connection it opens. GetTopics returns the whole Topic table, and LogTopic
 * inserts the added rows of a TopicData through a data adapter. Disposing the controller disposes
 * the connection, and the protected helpers format messages for the shared execution log or raise
 * a LiveHelpKeyException.
 */
using System;

using TELTATRO.CoreKit;
using TELTATRO.LiveHelpKeyKit;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    public class LiveHelpKeyController : Controller, IDisposable
    {
        #region Fields

        private string mServer;
        private string mDatabase;
        /// <summary>
        /// Null until Connect runs, and null again after Clear.
        /// </summary>
        private SqlConnection mConnection;
        private bool mDisposed;

        #endregion

        #region Properties

        public SqlConnection Connection
            => mConnection;

        #endregion

        #region Constructors

        public LiveHelpKeyController(string server, string database)
        {
            this.mServer = server;
            this.mDatabase = database;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calling it twice has no further effect, since the field is reset to null after disposal;
        /// subclasses can override it to release more resources.
        /// </summary>
        protected virtual void Clear()
        {
            if (mConnection != null)
            {
                mConnection.Dispose();
                mConnection = null;
            }
        }

        /// <summary>
        /// The mDisposed flag makes disposal run once, so a second Dispose call returns
        /// immediately.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.mDisposed)
            {
                return;
            }

            mDisposed = true;
            if (disposing)
            {
                this.Clear();
            }
        }
	
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Connect()
        {
            var connectionStringBuilder = new SqlConnectionStringBuilder();
            connectionStringBuilder.DataSource = mServer;
            connectionStringBuilder.InitialCatalog = mDatabase;
            // With integrated security the connection authenticates as the Windows account running
            // the process, so no user name or password appears in the connection string.
            connectionStringBuilder.IntegratedSecurity = true;
            mConnection = new SqlConnection(connectionStringBuilder.ToString());
            // If the server cannot be reached, Open throws and leaves mConnection assigned but not
            // open.
            mConnection.Open();
        }

        public DataTable GetTopics()
        {
            var commandText = "SELECT * FROM Topic";
            var command = new SqlCommand(commandText, mConnection);
            var dataAdapter = new SqlDataAdapter(command);
            var dataTable = new DataTable();
            // Fill opens the connection itself if it is closed and restores its previous state
            // afterwards.
            dataAdapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        /// Only rows whose state is Added are written, because an insert command is the only
        /// command set. Update accepts the changes afterwards, so passing the same TopicData again
        /// inserts nothing unless a new row is added.
        /// </summary>
        public void LogTopic(TopicData topicData)
        {
            // Create a new DataAdapter but do not specify any command text.
            SqlDataAdapter dataAdapter = new SqlDataAdapter();

            // Create a DataTableMapping object, and add it to the DataAdapter.
            DataTableMapping dataTableMapping = new DataTableMapping();
            // Update on a DataTable looks for the source table name Table, so this mapping links
            // it to the Topic columns by name.
            dataTableMapping.SourceTable = "Table";
            dataTableMapping.DataSetTable = "Topic";
            dataTableMapping.ColumnMappings.Add("Timestamp", "Timestamp");
            dataTableMapping.ColumnMappings.Add("IPAddress", "IPAddress");
            dataTableMapping.ColumnMappings.Add("TopicID", "TopicID");
            dataTableMapping.ColumnMappings.Add("ProjectID", "ProjectID");
            dataTableMapping.ColumnMappings.Add("Referrer", "Referrer");
            dataTableMapping.ColumnMappings.Add("EventType", "EventType");
            dataAdapter.TableMappings.Add(dataTableMapping);

            // Create a new command- in this case, an insert command.
            dataAdapter.InsertCommand = new SqlCommand();
            dataAdapter.InsertCommand.Connection = this.Connection;
            dataAdapter.InsertCommand.CommandText = "INSERT INTO [dbo].[Topic] ([Timestamp], [IPAddress], [TopicID], [ProjectID], [Referrer], [EventType]) VALUES (@Timestamp, @IPAddress, @TopicID, @ProjectID, @Referrer, @EventType)";
            dataAdapter.InsertCommand.CommandType = CommandType.Text;

            // Add the parameters for the InsertCommand. Specify the DbType
            // and SourceColumn parameters so as to not have to explicitly
            // create a DbParameter object. 
            dataAdapter.InsertCommand.Parameters.Add(new SqlParameter("@Timestamp", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "Timestamp", DataRowVersion.Current, false, null, "", "", ""));
            // Sizes match the NVarChar lengths of each column: 50 for IPAddress, 512 for TopicID
            // and Referrer, and 100 for ProjectID. Each parameter takes its value from the
            // same-named column of the current row version.
            dataAdapter.InsertCommand.Parameters.Add(new SqlParameter("@IPAddress", SqlDbType.NVarChar, 50, ParameterDirection.Input, 0, 0, "IPAddress", DataRowVersion.Current, false, null, "", "", ""));
            dataAdapter.InsertCommand.Parameters.Add(new SqlParameter("@TopicID", SqlDbType.NVarChar, 512, ParameterDirection.Input, 0, 0, "TopicID", DataRowVersion.Current, false, null, "", "", ""));
            dataAdapter.InsertCommand.Parameters.Add(new SqlParameter("@ProjectID", SqlDbType.NVarChar, 100, ParameterDirection.Input, 0, 0, "ProjectID", DataRowVersion.Current, false, null, "", "", ""));
            dataAdapter.InsertCommand.Parameters.Add(new SqlParameter("@Referrer", SqlDbType.NVarChar, 512, ParameterDirection.Input, 0, 0, "Referrer", DataRowVersion.Current, false, null, "", "", ""));
            dataAdapter.InsertCommand.Parameters.Add(new SqlParameter("@EventType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "EventType", DataRowVersion.Current, false, null, "", "", ""));

            dataAdapter.Update(topicData);
        }

        /// <summary>
        /// String.Format runs only when arguments are supplied, so LogLine("{0}%") with no
        /// arguments logs the text "{0}%" unchanged instead of throwing a FormatException.
        /// </summary>
        protected void LogLine(string format, params object[] args)
        {
            var text = format;
            if (args != null && args.Length != 0)
            {
                text = System.String.Format(format, args);
            }
            ExecContext.LogLine("Output", text);
        }

        /// <summary>
        /// Formats the text the same way as LogLine, then wraps it in a LogEntry tagged with this
        /// controller's subsystem name.
        /// </summary>
        protected void LogWarning(string format, params object[] args)
        {
            var text = format;
            if (args != null && args.Length != 0)
            {
                text = System.String.Format(format, args);
            }
            var logEntry = new LogEntry();
            logEntry.Subsystem = "LiveHelp LiveHelpKeyController";
            logEntry.Message = text;
            this.LogWarning(logEntry);
        }

        protected void LogWarning(LogEntry e)
        {
            ExecContext.LogWarning(e);
        }

        /// <summary>
        /// Always throws; the exception carries the formatted text and the code -1.
        /// </summary>
        protected void RaiseException(string format, params object[] args)
        {
            var text = format;
            if (args != null && args.Length != 0)
            {
                text = System.String.Format(format, args);
            }
            throw new LiveHelpKeyException(text, -1);
        }

        #endregion
    }
}
