// Stand-in for SQL Server on this machine, which can't be had here. It listens on 127.0.0.1:1433
// and speaks the TDS 7.4 that SqlClient speaks (PRELOGIN without encryption, LOGIN7, SQL batches,
// sp_executesql RPCs, ATTENTION), and runs the callers' SQL unchanged on SQLite: database X is the
// file X.sqlite in the working directory, made from the seed script X.sql beside this program
// when it is missing. Any sign-in is accepted.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

foreach (var seed in Directory.GetFiles(AppContext.BaseDirectory, "*.sql"))
{
    var file = Path.GetFileNameWithoutExtension(seed) + ".sqlite";
    if (File.Exists(file))
        continue;
    using var db = new SqliteConnection("Data Source=" + file);
    db.Open();
    using var seedCommand = db.CreateCommand();
    seedCommand.CommandText = File.ReadAllText(seed);
    seedCommand.ExecuteNonQuery();
}

var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new TdsSession(client).Run()) { IsBackground = true }.Start();
}

class TdsSession(TcpClient client)
{
    static readonly byte[] Collation = [9, 4, 0xD0, 0, 52]; // Latin1 (LCID 0x0409), sort id 52
    readonly NetworkStream net = client.GetStream();
    int packetSize = 4096;
    SqliteConnection? db;

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, message) = Receive();
                if (type == 0x12) // PRELOGIN: VERSION, ENCRYPTION = 2 (not supported), INSTOPT, MARS off
                    Send([0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 2, 0, 0]);
                else if (type == 0x10)
                    Login(message);
                else if (type == 0x01 || type == 0x03)
                    Execute(message, type == 0x03);
                else if (type == 0x06) // ATTENTION: every reply is already sent, so it is acknowledged alone
                    Send(Tokens(w => Done(w, 0x20, 0)));
            }
        }
        catch (Exception e) when (e is EndOfStreamException or IOException) { }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    (byte type, byte[] message) Receive()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        do
        {
            net.ReadExactly(header);
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            net.ReadExactly(data);
            message.Write(data);
        } while ((header[1] & 1) == 0);
        return (header[0], message.ToArray());
    }

    void Send(byte[] data)
    {
        int room = packetSize - 8;
        byte packetId = 1;
        for (int offset = 0; ; offset += room)
        {
            int length = Math.Min(room, data.Length - offset);
            bool last = offset + length == data.Length;
            net.Write([4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0]);
            net.Write(data, offset, length);
            if (last)
                return;
        }
    }

    void Login(byte[] m)
    {
        packetSize = Math.Clamp(BitConverter.ToInt32(m, 8), 512, packetSize);
        var database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
        var file = database + ".sqlite";
        if (!File.Exists(file))
        {
            Send(Tokens(w =>
            {
                Error(w, 4060, $"Cannot open database \"{database}\" requested by the login. The login failed.");
                Done(w, 0x02, 0);
            }));
            return;
        }
        db = new SqliteConnection("Data Source=" + file);
        db.Open();
        // Schema-qualified names (Production.Product) resolve through the file attached again
        // under each schema name that the seed lists in its table Schemas.
        using (var schemas = db.CreateCommand())
        {
            schemas.CommandText = "SELECT group_concat('ATTACH ''" + file + "'' AS ' || Name, ';') FROM Schemas";
            try
            {
                schemas.CommandText = schemas.ExecuteScalar() as string ?? "";
                schemas.ExecuteNonQuery();
            }
            catch (SqliteException) { } // no table Schemas: the database uses no schema names
        }
        Send(Tokens(w =>
        {
            Token(w, 0xE3, b => { b.Write((byte)1); BVarChar(b, database); BVarChar(b, "master"); });
            Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });
            Token(w, 0xAD, b => { b.Write((byte)1); b.Write([0x74, 0, 0, 4]); BVarChar(b, "SQL Server stand-in"); b.Write([11, 0, 0, 0]); });
            Done(w, 0, 0);
        }));
    }

    // A batch is ALL_HEADERS then the text; an RPC of sp_executesql is ALL_HEADERS, the procedure,
    // then the parameters: the statement, the declarations, then the values.
    void Execute(byte[] m, bool rpc)
    {
        byte[] reply;
        try
        {
            using var command = db!.CreateCommand();
            int p = BitConverter.ToInt32(m, 0);
            if (!rpc)
                command.CommandText = Encoding.Unicode.GetString(m, p, m.Length - p);
            else // 0xFFFF and the procedure's id, or its name; option flags
            {
                int nameLength = BitConverter.ToUInt16(m, p);
                p += 2 + (nameLength == 0xFFFF ? 2 : nameLength * 2) + 2;
            }
            for (int i = 0; rpc && p < m.Length; i++)
            {
                var name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
                p += 1 + m[p] * 2 + 1; // name, status flags
                object value;
                byte type = m[p++];
                if (type == 0x26) // INTN: max length, length, value
                {
                    int length = m[p + 1];
                    value = length == 0 ? DBNull.Value : length == 4 ? BitConverter.ToInt32(m, p + 2) : BitConverter.ToInt64(m, p + 2);
                    p += 2 + length;
                }
                else if (type == 0xE7) // NVARCHAR: max length, collation, length, text
                {
                    int length = BitConverter.ToUInt16(m, p + 7);
                    value = length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(m, p + 9, length);
                    p += 9 + (length == 0xFFFF ? 0 : length);
                }
                else
                    throw new NotSupportedException($"parameter type 0x{type:X2}");
                if (i == 0)
                    command.CommandText = (string)value;
                else if (i > 1)
                    command.Parameters.AddWithValue(name, value);
            }
            using var reader = command.ExecuteReader();
            reply = Tokens(w =>
            {
                bool more;
                do
                {
                    long rows = reader.FieldCount == 0 ? reader.RecordsAffected : Rows(w, reader);
                    more = reader.NextResult();
                    Done(w, (ushort)(0x10 | (more ? 1 : 0)), rows);
                } while (more);
            });
        }
        catch (Exception e)
        {
            reply = Tokens(w => { Error(w, 50000, e.Message); Done(w, 0x02, 0); });
        }
        Send(reply);
    }

    // The column's TDS type from its declared SQLite type (else its value's storage class), and
    // the length of the fixed-size types; text and binary go as nvarchar(max) and varbinary(max).
    static (byte type, byte length) TdsType(string declared) => declared.ToLowerInvariant() switch
    {
        "bit" => (0x68, 1),
        "int" => (0x26, 4),
        "integer" or "bigint" => (0x26, 8),
        "datetime" => (0x6F, 8),
        "float" or "real" or "money" => (0x6D, 8),
        "varbinary" or "blob" => (0xA5, 0),
        _ => (0xE7, 0),
    };

    static long Rows(BinaryWriter w, SqliteDataReader reader)
    {
        var types = Enumerable.Range(0, reader.FieldCount).Select(i => TdsType(reader.GetDataTypeName(i))).ToArray();
        w.Write((byte)0x81); // COLMETADATA: user type, flags (nullable), type, name
        w.Write((ushort)types.Length);
        for (int i = 0; i < types.Length; i++)
        {
            w.Write(0u);
            w.Write((ushort)1);
            w.Write(types[i].type);
            if (types[i].length > 0)
                w.Write(types[i].length);
            else
                w.Write((ushort)0xFFFF);
            if (types[i].type == 0xE7)
                w.Write(Collation);
            BVarChar(w, reader.GetName(i));
        }
        long rows = 0;
        for (; reader.Read(); rows++)
        {
            w.Write((byte)0xD1); // ROW
            for (int i = 0; i < types.Length; i++)
            {
                var (type, length) = types[i];
                bool isNull = reader.IsDBNull(i);
                if (length == 0) // PLP: total length, one chunk, terminator
                {
                    var bytes = isNull ? null
                        : type == 0xE7 ? Encoding.Unicode.GetBytes(reader.GetString(i)) : reader.GetFieldValue<byte[]>(i);
                    w.Write(bytes == null ? ulong.MaxValue : (ulong)bytes.Length);
                    if (bytes?.Length > 0)
                    {
                        w.Write(bytes.Length);
                        w.Write(bytes);
                    }
                    if (bytes != null)
                        w.Write(0);
                    continue;
                }
                w.Write(isNull ? (byte)0 : length);
                if (isNull)
                    continue;
                if (type == 0x68)
                    w.Write(reader.GetBoolean(i));
                else if (type == 0x26 && length == 4)
                    w.Write(reader.GetInt32(i));
                else if (type == 0x26)
                    w.Write(reader.GetInt64(i));
                else if (type == 0x6D)
                    w.Write(reader.GetDouble(i));
                else // days since 1900, then 1/300 s of the day
                {
                    var time = reader.GetDateTime(i);
                    w.Write((time.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)(time.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond));
                }
            }
        }
        return rows;
    }

    static byte[] Tokens(Action<BinaryWriter> write)
    {
        var stream = new MemoryStream();
        write(new BinaryWriter(stream));
        return stream.ToArray();
    }

    static void Token(BinaryWriter w, byte type, Action<BinaryWriter> body)
    {
        var bytes = Tokens(body);
        w.Write(type);
        w.Write((ushort)bytes.Length);
        w.Write(bytes);
    }

    // ERROR: number, state, class 16, message, server, procedure, line
    static void Error(BinaryWriter w, int number, string message) => Token(w, 0xAA, b =>
    {
        b.Write(number);
        b.Write([1, 16]);
        b.Write((ushort)message.Length);
        b.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(b, "SQL Server stand-in");
        BVarChar(b, "");
        b.Write(1);
    });

    static void Done(BinaryWriter w, ushort status, long rows)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(rows);
    }

    static void BVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }
}
