// Stand-in for SQL Server: a TDS 7.4 listener on 127.0.0.1 holding one in-memory Topic table.
// It answers PRELOGIN without encryption and LOGIN7 (integrated security: the SSPI blob is taken
// as it comes) at once, then executes the two statement forms the topic log sends: the batch
// "SELECT * FROM Topic" and an INSERT INTO Topic (...) VALUES (@...) that arrives as an
// sp_executesql RPC with typed parameters. Anything else gets a SQL error.
// Usage: SqlServer.exe <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer
{
    public class TdsServer : IDisposable
    {
        /// <summary>The Topic table's columns: name, TDS type (0x6F datetime, 0xE7 nvarchar, 0x26 int) and size.</summary>
        static readonly (string Name, byte Type, int Size)[] smColumns =
        {
            ("Timestamp", 0x6F, 8), ("IPAddress", 0xE7, 50), ("TopicID", 0xE7, 512), ("ProjectID", 0xE7, 100), ("Referrer", 0xE7, 512), ("EventType", 0x26, 4),
        };
        static readonly byte[] smCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        const int smPacketSize = 4096;

        readonly TcpListener mListener;

        public TdsServer(int port)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The rows of Topic, each value by column name (null for NULL).</summary>
        readonly List<Dictionary<string, object>> mTopic = new List<Dictionary<string, object>>();

        public static int Main(string[] args)
        {
            using (TdsServer server = new TdsServer(int.Parse(args[0])))
            {
                server.Start();
                Console.WriteLine("SQL Server stand-in (TDS) on 127.0.0.1," + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public void Start()
        {
            mListener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = mListener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => mListener.Stop();

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    while (true)
                    {
                        byte type = ReadMessage(stream, out byte[] message);
                        byte[] answer;
                        switch (type)
                        {
                            case 0x12:
                                answer = PreLogin();
                                break;
                            case 0x10:
                                answer = LoginAck(message);
                                break;
                            case 0x01:
                                // The batch text after ALL_HEADERS goes to Execute as one
                                // statement. SQL Server runs a batch of any number of statements;
                                // this stub matches only the whole text against its two statement
                                // forms.
                                answer = Execute(Encoding.Unicode.GetString(message, AllHeadersLength(message), message.Length - AllHeadersLength(message)), new Dictionary<string, object>(), false);
                                break;
                            case 0x03:
                                answer = Rpc(message);
                                break;
                            // Any other message type gets an error token here. This includes an
                            // attention (6) and a transaction manager request (14). SQL Server
                            // acknowledges an attention with a DONE token that has the attention
                            // bit set, and it carries out transaction requests.
                            default:
                                answer = Error("Unsupported TDS message " + type, false);
                                break;
                        }
                        WriteMessage(stream, answer);
                    }
                }
                catch (EndOfStreamException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        static byte ReadMessage(Stream stream, out byte[] message)
        {
            MemoryStream body = new MemoryStream();
            byte type;
            byte[] header = new byte[8];
            do
            {
                ReadExactly(stream, header);
                type = header[0];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                ReadExactly(stream, data);
                body.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            message = body.ToArray();
            return type;
        }

        static void ReadExactly(Stream stream, byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
        }

        /// <summary>Sends a tabular result in packets of at most smPacketSize bytes.</summary>
        static void WriteMessage(Stream stream, byte[] body)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(smPacketSize - 8, body.Length - offset);
                bool last = offset + length == body.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(body, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < body.Length);
        }

        static byte[] PreLogin()
        {
            // Options: VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS; each token, offset and length.
            byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            MemoryStream result = new MemoryStream();
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                result.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length }, 0, 5);
                offset += values[i].Length;
            }
            result.WriteByte(0xFF);
            foreach (byte[] value in values)
            {
                result.Write(value, 0, value.Length);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Any login and any database name are accepted, and the requested database is reported
        /// back as the current one. SQL Server checks the credentials and refuses a login whose
        /// database does not exist or cannot be opened.
        /// </summary>
        static byte[] LoginAck(byte[] login)
        {
            // LOGIN7's fixed part holds the database name's offset and length at 68 and 70.
            string database = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), BitConverter.ToUInt16(login, 70) * 2);
            TokenWriter w = new TokenWriter();
            w.EnvChange(1, BVarChar(database), BVarChar("master"));
            w.EnvChange(7, new byte[] { 5 }.Concat(smCollation).ToArray(), new byte[] { 0 });
            // The packet size is always reported as 4096, whatever LOGIN7 asked for. SQL Server
            // grants the size the client requests, within its configured limits.
            w.EnvChange(4, BVarChar(smPacketSize.ToString()), BVarChar(smPacketSize.ToString()));
            byte[] ack = new byte[] { 1, 0x74, 0, 0, 4 }.Concat(BVarChar("TDS stand-in")).Concat(new byte[] { 15, 0, 0x07, 0xD0 }).ToArray();
            w.Token(0xAD, ack);
            w.Done(0xFD, 0, 0, 0);
            return w.ToArray();
        }

        static int AllHeadersLength(byte[] message) => BitConverter.ToInt32(message, 0);

        byte[] Rpc(byte[] message)
        {
            int p = AllHeadersLength(message);
            int nameLength = BitConverter.ToUInt16(message, p);
            p += 2;
            // Only a procedure given by id 10 (sp_executesql) is run here. SQL Server also runs
            // the other well-known procedure ids and procedures named in full.
            if (nameLength != 0xFFFF || BitConverter.ToUInt16(message, p) != 10)
            {
                return Error("Only sp_executesql is supported.", true);
            }
            p += 4;
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (p < message.Length)
            {
                string name = Encoding.Unicode.GetString(message, p + 1, message[p] * 2);
                p += 1 + message[p] * 2 + 1;
                parameters.Add(new KeyValuePair<string, object>(name, ReadValue(message, ref p)));
            }
            // The first two parameters are the statement text and its parameter declarations. The
            // declarations are dropped, and each value keeps whatever type its own TYPE_INFO
            // carried. SQL Server checks every value against the declared type.
            Dictionary<string, object> values = parameters.Skip(2).ToDictionary(kv => kv.Key, kv => kv.Value, StringComparer.OrdinalIgnoreCase);
            return Execute((string)parameters[0].Value, values, true);
        }

        /// <summary>Reads TYPE_INFO and the value of one RPC parameter.</summary>
        static object ReadValue(byte[] m, ref int p)
        {
            byte type = m[p++];
            switch (type)
            {
                case 0xE7:
                case 0xEF:
                case 0xA7:
                case 0xAF:
                    int maxLength = BitConverter.ToUInt16(m, p);
                    // Skips the two length bytes and the five collation bytes. A varchar value is
                    // then decoded with the process's default code page. SQL Server uses the code
                    // page of the collation sent with the value.
                    p += 7;
                    Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Default;
                    if (maxLength == 0xFFFF)
                    {
                        long total = BitConverter.ToInt64(m, p);
                        p += 8;
                        if (total == -1)
                        {
                            return null;
                        }
                        MemoryStream plp = new MemoryStream();
                        for (int chunk = BitConverter.ToInt32(m, p); chunk != 0; chunk = BitConverter.ToInt32(m, p))
                        {
                            plp.Write(m, p + 4, chunk);
                            p += 4 + chunk;
                        }
                        p += 4;
                        return encoding.GetString(plp.ToArray());
                    }
                    int length = BitConverter.ToUInt16(m, p);
                    p += 2;
                    if (length == 0xFFFF)
                    {
                        return null;
                    }
                    p += length;
                    return encoding.GetString(m, p - length, length);
                case 0x26:
                case 0x6F:
                    p++;
                    int size = m[p++];
                    p += size;
                    if (size == 0)
                    {
                        return null;
                    }
                    if (type == 0x6F)
                    {
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, p - 8)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, p - 4) * 10 / 3.0));
                    }
                    return size == 8 ? BitConverter.ToInt64(m, p - 8) : size == 4 ? BitConverter.ToInt32(m, p - 4) : size == 2 ? BitConverter.ToInt16(m, p - 2) : (object)(int)m[p - 1];
                default:
                    throw new NotSupportedException("TDS type " + type);
            }
        }

        byte[] Execute(string sql, Dictionary<string, object> parameters, bool rpc)
        {
            // Values are stored as they arrive, with no conversion to the column's type and no
            // length check. For example, a 600-character TopicID is kept whole. SQL Server
            // converts each value to its column's type and, under the defaults SqlClient sets,
            // refuses a string longer than the column.
            Match insert = Regex.Match(sql, @"^\s*INSERT\s+INTO\s+(\[?dbo\]?\.)?\[?Topic\]?\s*\(([^)]*)\)\s*VALUES\s*\(([^)]*)\)\s*;?\s*$", RegexOptions.IgnoreCase);
            if (insert.Success)
            {
                string[] columns = insert.Groups[2].Value.Split(',').Select(c => c.Trim().Trim('[', ']')).ToArray();
                string[] values = insert.Groups[3].Value.Split(',').Select(v => v.Trim()).ToArray();
                if (columns.Length != values.Length || columns.Any(c => !smColumns.Any(k => k.Name.Equals(c, StringComparison.OrdinalIgnoreCase)))
                    || values.Any(v => !parameters.ContainsKey(v)))
                {
                    return Error("Invalid INSERT into Topic.", rpc);
                }
                Dictionary<string, object> row = smColumns.ToDictionary(c => c.Name, c => (object)null);
                for (int i = 0; i < columns.Length; i++)
                {
                    row[smColumns.First(k => k.Name.Equals(columns[i], StringComparison.OrdinalIgnoreCase)).Name] = parameters[values[i]];
                }
                lock (mTopic)
                {
                    mTopic.Add(row);
                }
                TokenWriter w = new TokenWriter();
                w.Done(rpc ? (byte)0xFF : (byte)0xFD, 0x10, 0xC3, 1);
                if (rpc)
                {
                    w.Token(0x79, BitConverter.GetBytes(0), false);
                    w.Done(0xFE, 0, 0xE0, 0);
                }
                return w.ToArray();
            }
            if (Regex.IsMatch(sql, @"^\s*SELECT\s+\*\s+FROM\s+(\[?dbo\]?\.)?\[?Topic\]?\s*;?\s*$", RegexOptions.IgnoreCase))
            {
                return Select(rpc);
            }
            return Error("The SQL Server stand-in does not support this statement: " + sql, rpc);
        }

        byte[] Select(bool rpc)
        {
            TokenWriter w = new TokenWriter();
            MemoryStream meta = new MemoryStream();
            meta.Write(BitConverter.GetBytes((ushort)smColumns.Length), 0, 2);
            foreach (var column in smColumns)
            {
                meta.Write(new byte[] { 0, 0, 0, 0, 0x09, 0x00, column.Type }, 0, 7);
                if (column.Type == 0xE7)
                {
                    meta.Write(BitConverter.GetBytes((ushort)(column.Size * 2)), 0, 2);
                    meta.Write(smCollation, 0, smCollation.Length);
                }
                else
                {
                    meta.WriteByte((byte)column.Size);
                }
                byte[] name = BVarChar(column.Name);
                meta.Write(name, 0, name.Length);
            }
            w.Token(0x81, meta.ToArray(), false);
            List<Dictionary<string, object>> rows;
            lock (mTopic)
            {
                rows = mTopic.ToList();
            }
            foreach (Dictionary<string, object> row in rows)
            {
                MemoryStream data = new MemoryStream();
                foreach (var column in smColumns)
                {
                    object value = row[column.Name];
                    byte[] bytes;
                    if (column.Type == 0xE7)
                    {
                        byte[] text = value == null ? null : Encoding.Unicode.GetBytes((string)value);
                        bytes = text == null ? new byte[] { 0xFF, 0xFF } : BitConverter.GetBytes((ushort)text.Length).Concat(text).ToArray();
                    }
                    else if (value == null)
                    {
                        bytes = new byte[] { 0 };
                    }
                    else if (column.Type == 0x6F)
                    {
                        DateTime time = (DateTime)value;
                        bytes = new byte[] { 8 }.Concat(BitConverter.GetBytes((time.Date - new DateTime(1900, 1, 1)).Days))
                            .Concat(BitConverter.GetBytes((uint)Math.Round(time.TimeOfDay.TotalMilliseconds * 3 / 10))).ToArray();
                    }
                    else
                    {
                        bytes = new byte[] { 4 }.Concat(BitConverter.GetBytes(Convert.ToInt32(value))).ToArray();
                    }
                    data.Write(bytes, 0, bytes.Length);
                }
                w.Token(0xD1, data.ToArray(), false);
            }
            w.Done(rpc ? (byte)0xFF : (byte)0xFD, 0x10, 0xC1, rows.Count);
            if (rpc)
            {
                w.Token(0x79, BitConverter.GetBytes(0), false);
                w.Done(0xFE, 0, 0xE0, 0);
            }
            return w.ToArray();
        }

        static byte[] Error(string text, bool rpc)
        {
            TokenWriter w = new TokenWriter();
            byte[] message = BitConverter.GetBytes((ushort)text.Length).Concat(Encoding.Unicode.GetBytes(text)).ToArray();
            // Every failure is reported as error 50000, state 1, class 16. SQL Server gives each
            // kind of failure its own error number.
            w.Token(0xAA, BitConverter.GetBytes(50000).Concat(new byte[] { 1, 16 }).Concat(message).Concat(BVarChar("stand-in")).Concat(BVarChar("")).Concat(BitConverter.GetBytes(1)).ToArray());
            w.Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
            return w.ToArray();
        }

        static byte[] BVarChar(string text) => new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();

        class TokenWriter
        {
            readonly MemoryStream mStream = new MemoryStream();

            /// <summary>A token; with a length prefix (USHORT) unless told otherwise.</summary>
            public void Token(byte token, byte[] data, bool withLength = true)
            {
                mStream.WriteByte(token);
                if (withLength)
                {
                    mStream.Write(BitConverter.GetBytes((ushort)data.Length), 0, 2);
                }
                mStream.Write(data, 0, data.Length);
            }

            public void EnvChange(byte type, byte[] newValue, byte[] oldValue) => Token(0xE3, new[] { type }.Concat(newValue).Concat(oldValue).ToArray());

            public void Done(byte token, ushort status, ushort command, long rows) =>
                Token(token, BitConverter.GetBytes(status).Concat(BitConverter.GetBytes(command)).Concat(BitConverter.GetBytes(rows)).ToArray(), false);

            public byte[] ToArray() => mStream.ToArray();
        }
    }
}
