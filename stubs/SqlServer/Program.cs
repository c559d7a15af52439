// Stands in for Microsoft SQL Server: a TDS 7.4 listener for what Mono's System.Data.SqlClient sends
// (prelogin, login, SQL batches, procedure calls, sp_executesql, attention), run on MariaDB.
// Settings: arguments [address] [port] [MariaDB connection string], or TDS_ADDRESS, TDS_PORT, MARIADB_CONNECTION.
using System.Data;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

string Setting(int i, string name, string def) => args.Length > i ? args[i] : Environment.GetEnvironmentVariable(name) ?? def;
var listener = new TcpListener(IPAddress.Parse(Setting(0, "TDS_ADDRESS", "127.0.0.1")), int.Parse(Setting(1, "TDS_PORT", "14330")));
var mariaDb = Setting(2, "MARIADB_CONNECTION", "Server=127.0.0.1;Port=3306;User ID=welrino;Password=welrino");
listener.Start();
Console.WriteLine("SQL Server stand-in listening on " + listener.LocalEndpoint);
while (true)
{
	var client = listener.AcceptTcpClient();
	// Replies go out in several writes; without this each waits for the client's delayed acknowledgement.
	client.NoDelay = true;
	new Thread(() => new TdsSession(client, mariaDb).Run()) { IsBackground = true }.Start();
}

class TdsSession
{
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
	readonly TcpClient client;
	readonly NetworkStream s;
	readonly string baseCs;
	readonly MemoryStream ms = new();
	readonly BinaryWriter w;
	string cs;
	int packetSize = 4096;
	long safe;

	public TdsSession(TcpClient client, string baseCs)
	{
		this.client = client;
		this.baseCs = baseCs;
		s = client.GetStream();
		w = new BinaryWriter(ms);
	}

	public void Run()
	{
		using (client)
			try
			{
				for (byte[] d; (d = Read(out var type)) != null; Send())
				{
					ms.SetLength(0);
					safe = 0;
					try
					{
						switch (type)
						{
							case 18: w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 }); break;
							case 16: Login(d); break;
							case 1: Batch(d); break;
							case 3: Rpc(d); break;
							case 6: Done(0xFD, 0x20, 0); break;
							// Any other packet type, such as a transaction manager request, is
							// answered with an error, whereas SQL Server would act on it.
							default: throw new NotSupportedException("TDS packet type " + type);
						}
					}
					catch (Exception e)
					{
						Console.Error.WriteLine(e.Message);
						ms.SetLength(safe);
						// Errors carry MariaDB's own error number, or 50000 when there is none,
						// rather than the SQL Server error numbers a client may test for.
						Error((e as MySqlException)?.Number is int n && n > 0 ? n : 50000, e.Message);
						Done(type == 3 ? (byte)0xFE : (byte)0xFD, 2, 0);
					}
				}
			}
			catch (Exception e) when (e is IOException or SocketException) { }
	}

	byte[] Read(out byte type)
	{
		var d = new MemoryStream();
		var h = new byte[8];
		type = 0;
		do
		{
			if (s.ReadAtLeast(h, 8, false) < 8)
				return null;
			type = h[0];
			var b = new byte[(h[2] << 8 | h[3]) - 8];
			if (s.ReadAtLeast(b, b.Length, false) < b.Length)
				return null;
			d.Write(b);
		} while ((h[1] & 1) == 0);
		return d.ToArray();
	}

	void Send()
	{
		int n = packetSize - 8, len = (int)ms.Length;
		byte id = 0;
		for (int o = 0; o < len; o += n)
		{
			int l = Math.Min(n, len - o);
			s.Write(new byte[] { 4, (byte)(o + l >= len ? 1 : 0), (byte)((l + 8) >> 8), (byte)(l + 8), 0, 51, ++id, 0 });
			s.Write(ms.GetBuffer(), o, l);
		}
	}

	void Login(byte[] d)
	{
		int size = BitConverter.ToInt32(d, 8);
		if (size >= 512 && size <= 32767)
			packetSize = size;
		var db = Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70) * 2);
		// The login's user name and password are never checked. Every session reaches MariaDB with
		// the account in the base connection string and takes only the database from the login,
		// whereas SQL Server authenticates the login.
		cs = new MySqlConnectionStringBuilder(baseCs) { Database = db, AllowUserVariables = true }.ConnectionString;
		Token(0xE3, () => { w.Write((byte)1); BVar(db); BVar("master"); });
		Token(0xE3, () => { w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0); });
		Token(0xE3, () => { w.Write((byte)4); BVar(packetSize.ToString()); BVar("4096"); });
		Token(0xAD, () => { w.Write((byte)1); w.Write(0x04000074); BVar("Microsoft SQL Server"); w.Write(0x0000000A); });
		Done(0xFD, 0, 0);
	}

	/// <summary>
	/// A new MariaDB connection is opened for each batch or call. Temporary tables, variables and
	/// open transactions therefore do not carry over from one request to the next, as they do
	/// within a SQL Server session.
	/// </summary>
	MySqlConnection Open()
	{
		var c = new MySqlConnection(cs);
		c.Open();
		return c;
	}

	void Batch(byte[] d)
	{
		int p = BitConverter.ToInt32(d, 0);
		using var c = Open();
		// MariaDB runs the batch text unchanged, so T-SQL that MariaDB does not accept fails here
		// instead of running as on SQL Server.
		Done(0xFD, Execute(new MySqlCommand(Encoding.Unicode.GetString(d, p, d.Length - p), c), 0xFD));
	}

	void Rpc(byte[] d)
	{
		int p = BitConverter.ToInt32(d, 0), n = BitConverter.ToUInt16(d, p);
		// Of the procedures a client may name by number, only number 10 is taken, as
		// sp_executesql. SQL Server also runs the others, such as sp_prepare, which here are
		// called by the name #.
		var name = n == 0xFFFF ? (BitConverter.ToUInt16(d, p + 2) == 10 ? "sp_executesql" : "#") : Encoding.Unicode.GetString(d, p + 2, n * 2);
		p += (n == 0xFFFF ? 4 : 2 + n * 2) + 2;
		var ps = new List<(string Name, bool Out, (int, int) Kind, object Value)>();
		while (p < d.Length && d[p] < 0x80)
		{
			var pn = Encoding.Unicode.GetString(d, p + 1, d[p] * 2).TrimStart('@');
			p += 1 + d[p] * 2;
			bool output = (d[p++] & 1) != 0;
			ps.Add((pn, output, Declared(d[p], d[p + 1]), ReadValue(d, ref p)));
		}
		name = name.Replace("[", "").Replace("]", "");
		name = name[(name.LastIndexOf('.') + 1)..];
		using var c = Open();
		if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
		{
			var text = new MySqlCommand((string)ps[0].Value, c);
			foreach (var x in ps.Skip(2))
				text.Parameters.AddWithValue("@" + x.Name, x.Value);
			Done(0xFE, Execute(text, 0xFF));
			return;
		}
		var meta = new MySqlCommand("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @n AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", c);
		meta.Parameters.AddWithValue("@n", name);
		var cmd = new MySqlCommand(name, c) { CommandType = CommandType.StoredProcedure };
		using (var r = meta.ExecuteReader())
			while (r.Read())
			{
				var x = ps.Find(q => q.Name.Equals(r.GetString(0), StringComparison.OrdinalIgnoreCase));
				var mode = r.GetString(1);
				cmd.Parameters.Add(new MySqlParameter(r.GetString(0), x.Name == null ? DBNull.Value : x.Value)
					{ Direction = mode == "IN" ? ParameterDirection.Input : mode == "OUT" ? ParameterDirection.Output : ParameterDirection.InputOutput });
			}
		int affected = Execute(cmd, 0xFF);
		var status = ps.Any(q => q.Name.Equals("return_value", StringComparison.OrdinalIgnoreCase)) ? null : cmd.Parameters.FirstOrDefault(q => q.ParameterName.Equals("return_value", StringComparison.OrdinalIgnoreCase));
		if (status != null)
		{
			w.Write((byte)0x79);
			w.Write(status.Value is DBNull ? 0 : Convert.ToInt32(status.Value));
		}
		for (int i = 0; i < ps.Count; i++)
		{
			var mp = ps[i].Out ? cmd.Parameters.FirstOrDefault(q => q.ParameterName.Equals(ps[i].Name, StringComparison.OrdinalIgnoreCase)) : null;
			if (mp == null)
				continue;
			var k = ps[i].Kind;
			w.Write((byte)0xAC);
			w.Write((ushort)i);
			BVar("@" + ps[i].Name);
			w.Write((byte)1);
			UserType();
			TypeInfo(k, false);
			Value(k, mp.Value);
		}
		Done(0xFE, affected);
	}

	int Execute(MySqlCommand cmd, byte done)
	{
		using var r = cmd.ExecuteReader();
		do
		{
			if (r.FieldCount == 0)
				continue;
			var ks = new (int T, int N)[r.FieldCount];
			var schema = r.GetColumnSchema();
			w.Write((byte)0x81);
			w.Write((ushort)ks.Length);
			for (int i = 0; i < ks.Length; i++)
			{
				ks[i] = KindOf(r.GetFieldType(i), schema[i].ColumnSize ?? int.MaxValue);
				UserType();
				TypeInfo(ks[i], true);
				BVar(r.GetName(i));
			}
			long rows = 0;
			for (; r.Read(); rows++)
			{
				safe = ms.Length;
				w.Write((byte)0xD1);
				for (int i = 0; i < ks.Length; i++)
					Value(ks[i], r.GetValue(i));
			}
			Done(done, 0x11, rows);
		} while (r.NextResult());
		return r.RecordsAffected;
	}

	/// <summary>
	/// Decimal values go out as 8-byte floating point and lose digits beyond double precision,
	/// where SQL Server sends a decimal type.
	/// </summary>
	static (int T, int N) KindOf(Type t, long size) =>
		t == typeof(bool) ? (0x68, 1) : t == typeof(Guid) ? (0x24, 16) : t == typeof(DateTime) ? (0x6F, 8)
		: t == typeof(int) || t == typeof(ushort) ? (0x26, 4) : t == typeof(long) || t == typeof(uint) || t == typeof(ulong) ? (0x26, 8)
		: t == typeof(short) || t == typeof(sbyte) ? (0x26, 2) : t == typeof(byte) ? (0x26, 1)
		: t == typeof(double) || t == typeof(float) || t == typeof(decimal) ? (0x6D, 8)
		: t == typeof(byte[]) ? (size > 8000 ? 0x22 : 0xA5, 0) : (size > 4000 ? 0x63 : 0xE7, 0);

	static (int T, int N) Declared(byte t, byte n) =>
		t is 0x26 ? (0x26, n) : t is 0x68 ? (0x68, 1) : t is 0x24 ? (0x24, 16) : t is 0x6F ? (0x6F, 8)
		: t is 0xA5 or 0xAD or 0x22 ? (0xA5, 0) : t is 0xE7 or 0xEF or 0xA7 or 0xAF or 0x63 or 0x23 ? (0xE7, 0) : (0x6D, 8);

	void TypeInfo((int T, int N) k, bool column)
	{
		w.Write((byte)k.T);
		if (k.T is 0xE7 or 0xA5)
			w.Write((ushort)8000);
		else if (k.T is 0x63 or 0x22)
			w.Write(int.MaxValue);
		else
			w.Write((byte)k.N);
		if (k.T is 0xE7 or 0x63)
			w.Write(Collation);
		if (k.T is 0x63 or 0x22 && column)
			w.Write((byte)0);
	}

	void Value((int T, int N) k, object v)
	{
		if (v is DBNull or null)
		{
			if (k.T is 0xE7 or 0xA5)
				w.Write((ushort)0xFFFF);
			else
				w.Write((byte)0);
			return;
		}
		if (k.T is 0xE7 or 0xA5 or 0x63 or 0x22)
		{
			var b = v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
			if (k.T is 0x63 or 0x22)
			{
				w.Write((byte)16);
				w.Write(new byte[24]);
				w.Write(b.Length);
			}
			else if (b.Length > 8000)
				throw new NotSupportedException("Value longer than 8000 bytes");
			else
				w.Write((ushort)b.Length);
			w.Write(b);
			return;
		}
		w.Write((byte)k.N);
		switch (k.T)
		{
			case 0x68: w.Write(Convert.ToBoolean(v)); break;
			case 0x24: w.Write((v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray()); break;
			case 0x6D: w.Write(Convert.ToDouble(v)); break;
			case 0x6F:
				var t = (DateTime)v;
				w.Write((t.Date - new DateTime(1900, 1, 1)).Days);
				w.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
				break;
			default:
				var l = Convert.ToInt64(v);
				w.Write(BitConverter.GetBytes(l), 0, k.N);
				break;
		}
	}

	object ReadValue(byte[] d, ref int p)
	{
		byte t = d[p++];
		int len, scale = 0;
		if (t is 0x26 or 0x68 or 0x24 or 0x6D or 0x6E or 0x6F)
		{
			len = d[p + 1];
			p += 2;
		}
		else if (t is 0x6A or 0x6C)
		{
			scale = d[p + 2];
			len = d[p + 3];
			p += 4;
		}
		else if (t is 0xE7 or 0xEF or 0xA7 or 0xAF or 0xA5 or 0xAD)
		{
			int max = BitConverter.ToUInt16(d, p);
			p += t is 0xA5 or 0xAD ? 2 : 7;
			if (max == 0xFFFF)
				return Plp(d, ref p, t);
			len = BitConverter.ToUInt16(d, p);
			p += 2;
			if (len == 0xFFFF)
				return DBNull.Value;
		}
		else if (t is 0x63 or 0x23 or 0x22)
		{
			p += t == 0x22 ? 4 : 9;
			len = BitConverter.ToInt32(d, p);
			p += 4;
			if (len == -1)
				return DBNull.Value;
		}
		else
			throw new NotSupportedException("TDS type 0x" + t.ToString("X2"));
		if (len == 0 && t is 0x26 or 0x68 or 0x24 or 0x6D or 0x6E or 0x6F or 0x6A or 0x6C)
			return DBNull.Value;
		var v = d.AsSpan(p, len);
		p += len;
		return Decode(t, v, scale);
	}

	object Plp(byte[] d, ref int p, byte t)
	{
		if (BitConverter.ToInt64(d, p) == -1)
		{
			p += 8;
			return DBNull.Value;
		}
		var b = new MemoryStream();
		p += 8;
		for (int n; (n = BitConverter.ToInt32(d, p)) > 0; p += 4 + n)
			b.Write(d, p + 4, n);
		p += 4;
		return Decode(t, b.ToArray(), 0);
	}

	static object Decode(byte t, ReadOnlySpan<byte> v, int scale) => t switch
	{
		0x68 => v[0] != 0,
		0x26 => v.Length switch { 1 => v[0], 2 => BitConverter.ToInt16(v), 4 => BitConverter.ToInt32(v), _ => BitConverter.ToInt64(v) },
		0x24 => new Guid(v).ToString(),
		0x6D => v.Length == 4 ? BitConverter.ToSingle(v) : BitConverter.ToDouble(v),
		0x6F => v.Length == 4
			? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v)).AddMinutes(BitConverter.ToUInt16(v[2..]))
			: new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v)).AddTicks((long)Math.Round(BitConverter.ToUInt32(v[4..]) / 0.3) * 10000),
		0x6E => v.Length == 4 ? BitConverter.ToInt32(v) / 10000m : ((long)BitConverter.ToInt32(v) << 32 | BitConverter.ToUInt32(v[4..])) / 10000m,
		0x6A or 0x6C => new decimal(BitConverter.ToInt32(Pad(v)[1..]), BitConverter.ToInt32(Pad(v)[5..]), BitConverter.ToInt32(Pad(v)[9..]), v[0] == 0, (byte)scale),
		0xE7 or 0xEF or 0x63 => Encoding.Unicode.GetString(v),
		0xA7 or 0xAF or 0x23 => Encoding.Latin1.GetString(v),
		_ => v.ToArray()
	};

	static byte[] Pad(ReadOnlySpan<byte> v)
	{
		var b = new byte[17];
		v.CopyTo(b);
		return b;
	}

	void UserType()
	{
		w.Write(0);
		w.Write((ushort)1);
	}

	void Done(byte token, int affected) => Done(token, affected >= 0 ? 0x10 : 0, affected, 0);

	void Done(byte token, int status, long rows, ushort command = 0xC1)
	{
		w.Write(token);
		w.Write((ushort)status);
		w.Write(command);
		w.Write(rows);
		safe = ms.Length;
	}

	void Error(int number, string message) => Token(0xAA, () =>
	{
		w.Write(number);
		w.Write((byte)1);
		w.Write((byte)16);
		w.Write((ushort)message.Length);
		w.Write(Encoding.Unicode.GetBytes(message));
		BVar("MariaDB");
		BVar("");
		w.Write(0);
	});

	void Token(byte token, Action body)
	{
		w.Write(token);
		long at = ms.Position;
		w.Write((ushort)0);
		body();
		long end = ms.Position;
		ms.Position = at;
		w.Write((ushort)(end - at - 2));
		ms.Position = end;
	}

	void BVar(string v)
	{
		w.Write((byte)v.Length);
		w.Write(Encoding.Unicode.GetBytes(v));
	}
}
