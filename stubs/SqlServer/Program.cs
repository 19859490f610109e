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
                switch (type)
                {
                    case 0x12: // PRELOGIN: VERSION, ENCRYPTION = 2 (not supported), INSTOPT, MARS off
                        Send([0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                              11, 0, 0, 0, 0, 0, 2, 0, 0]);
                        break;
                    case 0x10:
                        Login(message);
                        break;
                    case 0x01: // SQL batch: ALL_HEADERS, then the text
                        Execute(Encoding.Unicode.GetString(message, AllHeaders(message), message.Length - AllHeaders(message)), []);
                        break;
                    case 0x03:
                        Rpc(message);
                        break;
                    case 0x06: // ATTENTION: every reply is already sent, so it is acknowledged alone
                        Send(Tokens(w => Done(w, 0x20, 0)));
                        break;
                }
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
        int asked = BitConverter.ToInt32(m, 8);
        if (asked >= 512)
            packetSize = Math.Min(asked, packetSize);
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
            // the default collation, Latin1 (LCID 0x0409, sort id 52), for the client's parameters
            Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write([9, 4, 0xD0, 0, 52]); b.Write((byte)0); });
            Token(w, 0xAD, b =>
            {
                b.Write((byte)1);
                b.Write([0x74, 0, 0, 4]);
                BVarChar(b, "SQL Server stand-in");
                b.Write([11, 0, 0, 0]);
            });
            Done(w, 0, 0);
        }));
    }

    static int AllHeaders(byte[] m) => BitConverter.ToInt32(m, 0);

    // sp_executesql: the statement, the parameters' declarations, then the parameters' values
    void Rpc(byte[] m)
    {
        int p = AllHeaders(m);
        int nameLength = BitConverter.ToUInt16(m, p);
        p += 2 + (nameLength == 0xFFFF ? 2 : nameLength * 2) + 2; // procedure id or name, option flags
        var arguments = new List<(string name, object? value)>();
        while (p < m.Length)
        {
            var name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
            p += 1 + m[p] * 2 + 1; // name, status flags
            object? value;
            byte type = m[p++];
            if (type == 0x26) // INTN
            {
                int length = m[p + 1];
                p += 2;
                value = length switch { 0 => null, 4 => BitConverter.ToInt32(m, p), _ => BitConverter.ToInt64(m, p) };
                p += length;
            }
            else if (type == 0xE7) // NVARCHAR, with its collation
            {
                bool max = BitConverter.ToUInt16(m, p) == 0xFFFF;
                p += 7;
                var text = new MemoryStream();
                bool isNull;
                if (max)
                {
                    isNull = BitConverter.ToUInt64(m, p) == ulong.MaxValue;
                    p += 8;
                    for (int chunk; !isNull && (chunk = BitConverter.ToInt32(m, p)) != 0; p += chunk)
                        text.Write(m, p += 4, chunk);
                    p += isNull ? 0 : 4;
                }
                else
                {
                    int length = BitConverter.ToUInt16(m, p);
                    isNull = length == 0xFFFF;
                    p += 2;
                    if (!isNull)
                        text.Write(m, p, length);
                    p += isNull ? 0 : length;
                }
                value = isNull ? null : Encoding.Unicode.GetString(text.ToArray());
            }
            else
                throw new NotSupportedException($"parameter type 0x{type:X2}");
            arguments.Add((name, value));
        }
        Execute((string)arguments[0].value!, arguments.Skip(2));
    }

    void Execute(string sql, IEnumerable<(string name, object? value)> arguments)
    {
        byte[] reply;
        try
        {
            using var command = db!.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in arguments)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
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
        catch (Exception e) when (e is SqliteException or NotSupportedException or FormatException or InvalidCastException)
        {
            reply = Tokens(w => { Error(w, 50000, e.Message); Done(w, 0x02, 0); });
        }
        Send(reply);
    }

    // The column's TDS type from its declared SQLite type (else its value's storage class), and
    // its length for the fixed-size types; text and binary go as nvarchar(max) and varbinary(max).
    static (byte type, byte length) TdsType(string declared)
    {
        var t = declared.ToLowerInvariant();
        return t switch
        {
            "bit" => (0x68, 1),
            "int" or "smallint" or "tinyint" => (0x26, 4),
            "integer" or "bigint" => (0x26, 8),
            _ when t.Contains("date") => (0x6F, 8),
            "float" or "real" or "money" or "decimal" or "numeric" => (0x6D, 8),
            _ when t.Contains("binary") || t.Contains("image") || t.Contains("blob") => (0xA5, 0),
            _ => (0xE7, 0),
        };
    }

    static long Rows(BinaryWriter w, SqliteDataReader reader)
    {
        var types = Enumerable.Range(0, reader.FieldCount).Select(i => TdsType(reader.GetDataTypeName(i))).ToArray();
        w.Write((byte)0x81); // COLMETADATA
        w.Write((ushort)types.Length);
        for (int i = 0; i < types.Length; i++)
        {
            w.Write(0u); // user type
            w.Write((ushort)1); // nullable
            w.Write(types[i].type);
            if (types[i].length > 0)
                w.Write(types[i].length);
            else
                w.Write((ushort)0xFFFF);
            if (types[i].type == 0xE7)
                w.Write(new byte[] { 9, 4, 0xD0, 0, 52 });
            BVarChar(w, reader.GetName(i));
        }
        long rows = 0;
        for (; reader.Read(); rows++)
        {
            w.Write((byte)0xD1); // ROW
            for (int i = 0; i < types.Length; i++)
            {
                var (type, length) = types[i];
                if (length == 0) // PLP: total length, one chunk, terminator
                {
                    var bytes = reader.IsDBNull(i) ? null
                        : type == 0xE7 ? Encoding.Unicode.GetBytes(reader.GetString(i)) : reader.GetFieldValue<byte[]>(i);
                    w.Write(bytes == null ? ulong.MaxValue : (ulong)bytes.Length);
                    if (bytes == null)
                        continue;
                    if (bytes.Length > 0)
                    {
                        w.Write(bytes.Length);
                        w.Write(bytes);
                    }
                    w.Write(0);
                }
                else if (reader.IsDBNull(i))
                    w.Write((byte)0);
                else
                {
                    w.Write(length);
                    if (type == 0x68)
                        w.Write(reader.GetBoolean(i));
                    else if (type == 0x26 && length == 4)
                        w.Write(reader.GetInt32(i));
                    else if (type == 0x26)
                        w.Write(reader.GetInt64(i));
                    else if (type == 0x6D)
                        w.Write(reader.GetDouble(i));
                    else
                    {
                        var time = reader.GetDateTime(i); // days since 1900, then 1/300 s of the day
                        w.Write((time.Date - new DateTime(1900, 1, 1)).Days);
                        w.Write((uint)(time.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond));
                    }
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

    static void Error(BinaryWriter w, int number, string message) => Token(w, 0xAA, b =>
    {
        b.Write(number);
        b.Write((byte)1); // state
        b.Write((byte)16); // class: an error
        b.Write((ushort)message.Length);
        b.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(b, "SQL Server stand-in");
        BVarChar(b, "");
        b.Write(1); // line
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
