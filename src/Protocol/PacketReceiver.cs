using System;

namespace Protocol
{
	public abstract class PacketReceiver
	{
		public Action<Exception> OnParseException;

		/// <summary>
		/// Hands every whole packet in the buffer to Dispatch and returns the bytes they took; a
		/// partial packet at the end waits for more data. A packet that fails to parse is reported
		/// and skipped.
		/// </summary>
		public int Parse(byte[] buffer, int size)
		{
			int offset = 0;
			while(size - offset >= PacketReadStream.HeaderSize)
			{
				// A length shorter than the header still moves past the header, so a broken stream can't stall.
				int length = Math.Max((int)BitConverter.ToUInt16(buffer, offset), PacketReadStream.HeaderSize);
				if(size - offset < length)
				{
					break;
				}

				try
				{
					Dispatch(new PacketReadStream(buffer, offset, length));
				}
				catch(Exception e)
				{
					if(OnParseException != null)
					{
						OnParseException(e);
					}
				}
				offset += length;
			}

			return offset;
		}

		protected abstract void Dispatch(PacketReadStream stream);
	}
}
