using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Protocol
{
	/// <summary>
	/// Writes one packet: a little-endian ushort length of the whole packet, the ushort packet
	/// type, the uint sequence, then the fields in order. Strings carry their UTF-8 length first,
	/// lists a ushort count; enums travel as int.
	/// </summary>
	public class PacketSender
	{
		public Func<byte[], bool> Send;
		public Func<uint> GetPacketSequence;

		public bool SendPacket(ushort type, params object[] fields)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);

			writer.Write((ushort)0);
			writer.Write(type);
			writer.Write(GetPacketSequence());

			foreach(object field in fields)
			{
				if(field is byte)				writer.Write((byte)field);
				else if(field is bool)			writer.Write((bool)field);
				else if(field is uint)			writer.Write((uint)field);
				else if(field is string)		writer.Write((string)field);
				else if(field is IList<int>)	WriteList(writer, (IList<int>)field, writer.Write);
				else if(field is IList<uint>)	WriteList(writer, (IList<uint>)field, writer.Write);
				else if(field == null)			writer.Write(string.Empty);
				else							writer.Write(Convert.ToInt32(field));
			}

			byte[] bytes = stream.ToArray();
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)bytes.Length), 0, bytes, 0, 2);

			return Send(bytes);
		}

		private static void WriteList<T>(BinaryWriter writer, IList<T> values, Action<T> write)
		{
			writer.Write((ushort)values.Count);
			foreach(T value in values)
			{
				write(value);
			}
		}
	}
}
