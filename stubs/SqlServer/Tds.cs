// Stand-in for SQL Server: reading and writing the TDS messages, tokens and values it uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Reads a request message: packets joined, little-endian numbers, UCS-2 text, typed values.
    /// </summary>
    public class TdsReader
    {
        private readonly byte[] data;

        /// <summary>
        /// Reads over a whole message.
        /// </summary>
        public TdsReader(byte[] data)
        {
            this.data = data;
        }

        /// <summary>Position in the message.</summary>
        public int Position { get; set; }

        /// <summary>Whether the message has more to read.</summary>
        public bool More => Position < data.Length;

        /// <summary>Reads bytes.</summary>
        public byte[] Bytes(int count)
        {
            var bytes = new byte[count];
            Array.Copy(data, Position, bytes, 0, count);
            Position += count;
            return bytes;
        }

        /// <summary>Reads a byte.</summary>
        public byte Byte() => data[Position++];

        /// <summary>Reads an unsigned 16-bit number.</summary>
        public ushort UShort() => BitConverter.ToUInt16(Bytes(2), 0);

        /// <summary>Reads a 32-bit number.</summary>
        public int Int() => BitConverter.ToInt32(Bytes(4), 0);

        /// <summary>Reads UCS-2 text of a number of characters.</summary>
        public string Text(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

        /// <summary>Reads the rest of the message as UCS-2 text.</summary>
        public string RestText() => Text((data.Length - Position) / 2);

        /// <summary>Skips the ALL_HEADERS part of a request.</summary>
        public void SkipHeaders() => Position += BitConverter.ToInt32(data, Position);

        /// <summary>
        /// Reads a parameter value after its TYPE_INFO, as a value SQLite binds: long, double,
        /// string (also dates, as ISO text), byte[] or DBNull.
        /// </summary>
        public object Value()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x1F: return DBNull.Value;
                case 0x30: return (long)Byte();
                case 0x32: return (long)Byte();
                case 0x34: return (long)BitConverter.ToInt16(Bytes(2), 0);
                case 0x38: return (long)Int();
                case 0x7F: return BitConverter.ToInt64(Bytes(8), 0);
                case 0x3E: return BitConverter.ToDouble(Bytes(8), 0);
                case 0x3D: return DateTimeValue(Bytes(8));
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24:
                {
                    Byte();
                    int length = Byte();
                    if (length == 0) return DBNull.Value;
                    byte[] bytes = Bytes(length);
                    switch (type)
                    {
                        case 0x26: return (long)(length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : BitConverter.ToInt64(bytes, 0));
                        case 0x68: return (long)bytes[0];
                        case 0x6D: return length == 4 ? (double)BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
                        case 0x6F: return DateTimeValue(bytes);
                        default: return new Guid(bytes).ToString();
                    }
                }
                case 0x6A: case 0x6C:
                {
                    Byte();
                    Byte();
                    int scale = Byte(), length = Byte();
                    if (length == 0) return DBNull.Value;
                    bool positive = Byte() == 1;
                    var magnitude = new byte[16];
                    Array.Copy(Bytes(length - 1), magnitude, length - 1);
                    var value = new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, (byte)scale);
                    return (double)value;
                }
                case 0x28: case 0x29: case 0x2A: case 0x2B:
                {
                    int scale = type == 0x28 ? 0 : Byte(), length = Byte();
                    if (length == 0) return DBNull.Value;
                    byte[] bytes = Bytes(length);
                    int timeLength = type == 0x28 ? 0 : type == 0x2B ? length - 5 : length - 3;
                    long ticks = 0;
                    for (int ix = timeLength - 1; ix >= 0; ix--) ticks = ticks * 256 + bytes[ix];
                    ticks *= (long)Math.Pow(10, 7 - scale);
                    int days = bytes[timeLength] + (bytes[timeLength + 1] << 8) + (bytes[timeLength + 2] << 16);
                    var time = new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks);
                    if (type != 0x2B) return time.ToString(type == 0x28 ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.fffffff");
                    var offset = TimeSpan.FromMinutes(BitConverter.ToInt16(bytes, length - 2));
                    return new DateTimeOffset(time.Add(offset).Ticks, offset).ToString("yyyy-MM-dd HH:mm:ss.fffffffzzz");
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = UShort();
                    if (type != 0xA5 && type != 0xAD) Bytes(5);
                    byte[] bytes = max == 0xFFFF ? Plp() : Short();
                    if (bytes == null) return DBNull.Value;
                    if (type == 0xA5 || type == 0xAD) return bytes;
                    return (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(bytes);
                }
                default:
                    throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by the stand-in.");
            }
        }

        private byte[] Short()
        {
            int length = UShort();
            return length == 0xFFFF ? null : Bytes(length);
        }

        private byte[] Plp()
        {
            if (BitConverter.ToUInt64(Bytes(8), 0) == ulong.MaxValue) return null;
            var stream = new MemoryStream();
            for (int chunk = Int(); chunk != 0; chunk = Int())
                stream.Write(Bytes(chunk), 0, chunk);
            return stream.ToArray();
        }

        private static string DateTimeValue(byte[] bytes)
        {
            var time = new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes, 0)).AddMilliseconds(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0);
            return time.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
    }

    /// <summary>
    /// Writes a reply: tokens into a buffer, sent as packets of the agreed size.
    /// </summary>
    public class TdsWriter
    {
        private readonly MemoryStream buffer = new MemoryStream();

        /// <summary>Writes bytes.</summary>
        public TdsWriter Bytes(params byte[] bytes)
        {
            buffer.Write(bytes, 0, bytes.Length);
            return this;
        }

        /// <summary>Writes an unsigned 16-bit number.</summary>
        public TdsWriter UShort(int value) => Bytes(BitConverter.GetBytes((ushort)value));

        /// <summary>Writes a 32-bit number.</summary>
        public TdsWriter Int(int value) => Bytes(BitConverter.GetBytes(value));

        /// <summary>Writes a 64-bit number.</summary>
        public TdsWriter Long(long value) => Bytes(BitConverter.GetBytes(value));

        /// <summary>Writes text with its length in characters in one byte.</summary>
        public TdsWriter BText(string text) => Bytes((byte)text.Length).Bytes(Encoding.Unicode.GetBytes(text));

        /// <summary>Writes text with its length in characters in two bytes.</summary>
        public TdsWriter UsText(string text) => UShort(text.Length).Bytes(Encoding.Unicode.GetBytes(text));

        /// <summary>Writes a token with its two-byte length in front of what <paramref name="body"/> writes.</summary>
        public TdsWriter Token(byte token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            byte[] bytes = inner.buffer.ToArray();
            return Bytes(token).UShort(bytes.Length).Bytes(bytes);
        }

        /// <summary>Writes an ENVCHANGE token of the type, with the new and old values that <paramref name="values"/> writes.</summary>
        public TdsWriter EnvChange(byte type, Action<TdsWriter> values) => Token(0xE3, w => values(w.Bytes(type)));

        /// <summary>Writes a DONE, DONEPROC or DONEINPROC token.</summary>
        public TdsWriter Done(byte token, int status, int command, long count) => Bytes(token).UShort(status).UShort(command).Long(count);

        /// <summary>Writes an ERROR token.</summary>
        public TdsWriter Error(string message) =>
            Token(0xAA, w => w.Int(50000).Bytes(1, 16).UsText(message).BText("StandIn").BText("").Int(1));

        /// <summary>
        /// Sends what was written as one message of packets of the given type and size, and empties the buffer.
        /// </summary>
        public void Send(Stream stream, byte type, int packetSize)
        {
            byte[] bytes = buffer.ToArray();
            buffer.SetLength(0);
            int offset = 0;
            do
            {
                int length = Math.Min(packetSize - 8, bytes.Length - offset);
                bool last = offset + length == bytes.Length;
                var header = new byte[] { type, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0 };
                stream.Write(header, 0, 8);
                stream.Write(bytes, offset, length);
                offset += length;
            }
            while (offset < bytes.Length);
            stream.Flush();
        }
    }
}
