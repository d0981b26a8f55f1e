/*
 * Parses one packet over a little-endian BinaryReader. The constructor consumes the 8-byte header
 * and sets Type and Sequence. Each Read overload then takes the next field, so calls must follow
 * the written field order and types, or every later field comes out shifted.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Protocol
{
	/// <summary> Reads the fields of one packet in the order PacketSender wrote them. </summary>
	public class PacketReadStream
	{
		public const int HeaderSize = 8;

		private BinaryReader reader;

		public PacketReadStream(byte[] buffer, int offset, int length)
		{
			reader = new BinaryReader(new MemoryStream(buffer, offset, length), Encoding.UTF8);
			// The first 16-bit field is the packet's total length. SocketConnection.Run already
			// used it to cut the packet out, so it is skipped here.
			reader.ReadUInt16();
			Type = reader.ReadUInt16();
			Sequence = reader.ReadUInt32();
		}

		public ushort Type { get; private set; }
		public uint Sequence { get; private set; }

		public void Read(out byte value)	{ value = reader.ReadByte(); }
		public void Read(out bool value)	{ value = reader.ReadBoolean(); }
		public void Read(out int value)		{ value = reader.ReadInt32(); }
		public void Read(out uint value)	{ value = reader.ReadUInt32(); }
		public void Read(out string value)	{ value = reader.ReadString(); }

		public void Read(out List<int> values)
		{
			values = new List<int>();
			// A 16-bit count comes first, so a list holds at most 65535 elements; a count of 0
			// gives an empty list, not null.
			for(int i = reader.ReadUInt16(); i > 0; i--)
			{
				values.Add(reader.ReadInt32());
			}
		}

		public void Read(out List<uint> values)
		{
			values = new List<uint>();
			for(int i = reader.ReadUInt16(); i > 0; i--)
			{
				values.Add(reader.ReadUInt32());
			}
		}
	}
}
