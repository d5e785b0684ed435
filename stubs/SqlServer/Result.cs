// Stand-in for SQL Server: a SQLite result set written as a typed TDS result set.
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Writes the current result of a SQLite reader: COLMETADATA, ROWs and a DONE token. Each
    /// column's type comes from its declared type, or from its values where it has none.
    /// </summary>
    public static class Result
    {
        private enum Kind { Int, BigInt, Bit, Float, Decimal, Text, DateTime, DateTimeOffset }

        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// Writes the reader's current result and ends it with a DONE token of the given kind.
        /// </summary>
        public static void Write(TdsWriter reply, SqliteDataReader reader, byte done)
        {
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }

            var kinds = new Kind[reader.FieldCount];
            var scales = new int[reader.FieldCount];
            reply.Bytes(0x81).UShort(reader.FieldCount);
            for (int ix = 0; ix < reader.FieldCount; ix++)
            {
                string declared = reader.GetDataTypeName(ix).ToUpperInvariant();
                kinds[ix] = declared.Length > 0 ? FromDeclared(declared, out scales[ix]) : FromValue(rows.Select(row => row[ix]).FirstOrDefault(value => !(value is DBNull)));
                reply.Int(0).UShort(1);
                switch (kinds[ix])
                {
                    case Kind.Int: reply.Bytes(0x26, 4); break;
                    case Kind.BigInt: reply.Bytes(0x26, 8); break;
                    case Kind.Bit: reply.Bytes(0x68, 1); break;
                    case Kind.Float: reply.Bytes(0x6D, 8); break;
                    case Kind.Decimal: reply.Bytes(0x6A, 17, 38, (byte)scales[ix]); break;
                    case Kind.DateTime: reply.Bytes(0x6F, 8); break;
                    case Kind.DateTimeOffset: reply.Bytes(0x2B, 7); break;
                    default: reply.Bytes(0xE7).UShort(0xFFFF).Bytes(0x09, 0x04, 0xD0, 0x00, 0x34); break;
                }
                reply.BText(reader.GetName(ix));
            }

            foreach (object[] row in rows)
            {
                reply.Bytes(0xD1);
                for (int ix = 0; ix < row.Length; ix++)
                    Value(reply, kinds[ix], scales[ix], row[ix]);
            }

            reply.Done(done, 0x11, 0xC1, rows.Count);
        }

        private static Kind FromDeclared(string declared, out int scale)
        {
            int open = declared.IndexOf('(');
            string name = open < 0 ? declared : declared.Substring(0, open).Trim();
            string[] size = open < 0 ? new string[0] : declared.Substring(open + 1).TrimEnd(')').Split(',');
            scale = size.Length > 1 ? int.Parse(size[1], Invariant) : name == "MONEY" ? 4 : 0;

            switch (name)
            {
                case "INT": case "INTEGER": case "SMALLINT": case "TINYINT": return Kind.Int;
                case "BIGINT": return Kind.BigInt;
                case "BIT": case "BOOLEAN": return Kind.Bit;
                case "FLOAT": case "REAL": case "DOUBLE": return Kind.Float;
                case "DECIMAL": case "NUMERIC": case "MONEY": return Kind.Decimal;
                case "DATETIME": case "DATETIME2": case "SMALLDATETIME": case "DATE": return Kind.DateTime;
                case "DATETIMEOFFSET": return Kind.DateTimeOffset;
                default: return Kind.Text;
            }
        }

        private static Kind FromValue(object value)
        {
            if (value is int) return Kind.Int;
            if (value is long) return Kind.BigInt;
            if (value is bool) return Kind.Bit;
            if (value is double || value is float) return Kind.Float;
            if (value is DateTime) return Kind.DateTime;
            return Kind.Text;
        }

        private static void Value(TdsWriter reply, Kind kind, int scale, object value)
        {
            if (value is DBNull)
            {
                if (kind == Kind.Text)
                    reply.Long(-1);
                else
                    reply.Bytes(0);
                return;
            }

            switch (kind)
            {
                case Kind.Int:
                    reply.Bytes(4).Int(Convert.ToInt32(value, Invariant));
                    break;
                case Kind.BigInt:
                    reply.Bytes(8).Long(Convert.ToInt64(value, Invariant));
                    break;
                case Kind.Bit:
                    reply.Bytes(1, (byte)(value is bool flag ? (flag ? 1 : 0) : Convert.ToInt64(value, Invariant) != 0 ? 1 : 0));
                    break;
                case Kind.Float:
                    reply.Bytes(8).Bytes(BitConverter.GetBytes(Convert.ToDouble(value, Invariant)));
                    break;
                case Kind.Decimal:
                    decimal number = Math.Round(Convert.ToDecimal(value, Invariant), scale, MidpointRounding.AwayFromZero);
                    int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(number) * (decimal)Math.Pow(10, scale)));
                    reply.Bytes(17, (byte)(number < 0 ? 0 : 1)).Int(bits[0]).Int(bits[1]).Int(bits[2]).Int(0);
                    break;
                case Kind.DateTime:
                    DateTime time = value is DateTime date ? date : DateTime.Parse(Convert.ToString(value, Invariant), Invariant);
                    var rounded = new SqlDateTime(time); // 1/300 s ticks; 23:59:59.999 rounds to the next day
                    reply.Bytes(8).Int(rounded.DayTicks).Int(rounded.TimeTicks);
                    break;
                case Kind.DateTimeOffset:
                    DateTimeOffset moment = value is DateTime local ? new DateTimeOffset(local) : DateTimeOffset.Parse(Convert.ToString(value, Invariant), Invariant);
                    DateTime utc = moment.UtcDateTime;
                    byte[] ticks = BitConverter.GetBytes(utc.TimeOfDay.Ticks), days = BitConverter.GetBytes((utc.Date - DateTime.MinValue).Days);
                    reply.Bytes(10).Bytes(ticks[0], ticks[1], ticks[2], ticks[3], ticks[4], days[0], days[1], days[2]).UShort((short)moment.Offset.TotalMinutes);
                    break;
                default:
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, Invariant));
                    reply.Long(text.Length);
                    if (text.Length > 0)
                        reply.Int(text.Length).Bytes(text);
                    reply.Int(0);
                    break;
            }
        }
    }
}
