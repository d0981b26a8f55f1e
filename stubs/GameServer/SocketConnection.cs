// Stand-in for the game's socket servers: one client connection, in the packet form of src/Protocol.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Protocol;

namespace GameServer
{
	/// <summary>One client of ChatSocketServer or BattleSocketServer, read on its own thread.</summary>
	public class SocketConnection
	{
		readonly TcpClient client;
		readonly NetworkStream stream;
		readonly PacketSender sender = new PacketSender();
		uint sequence;

		public uint UserKey;
		public string NickName = string.Empty;
		public int ChannelID;

		SocketConnection(TcpClient client)
		{
			this.client = client;
			stream = client.GetStream();
			sender.GetPacketSequence = () => sequence++;
			sender.Send = SendRaw;
		}

		/// <summary>Accepts clients on a background thread; each runs onPacket for its packets (whole packet bytes beside the stream) and onClose at the end.</summary>
		public static TcpListener Listen(IPAddress address, int port, Action<SocketConnection, PacketReadStream, byte[]> onPacket, Action<SocketConnection> onClose)
		{
			TcpListener listener = new TcpListener(address, port);
			listener.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						SocketConnection connection = new SocketConnection(listener.AcceptTcpClient());
						new Thread(() => connection.Run(onPacket, onClose)) { IsBackground = true }.Start();
					}
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		public void Send(Enum type, params object[] fields)
		{
			sender.SendPacket(Convert.ToUInt16(type), fields);
		}

		public bool SendRaw(byte[] bytes)
		{
			try
			{
				lock (sender)
				{
					stream.Write(bytes, 0, bytes.Length);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Close()
		{
			client.Close();
		}

		void Run(Action<SocketConnection, PacketReadStream, byte[]> onPacket, Action<SocketConnection> onClose)
		{
			byte[] buffer = new byte[16384];
			int used = 0, read, length;
			try
			{
				while ((read = stream.Read(buffer, used, buffer.Length - used)) > 0)
				{
					used += read;
					int offset = 0;
					while (used - offset >= PacketReadStream.HeaderSize && used - offset >= (length = BitConverter.ToUInt16(buffer, offset)))
					{
						byte[] packet = new byte[length];
						Buffer.BlockCopy(buffer, offset, packet, 0, length);
						onPacket(this, new PacketReadStream(packet, 0, length), packet);
						offset += length;
					}
					Buffer.BlockCopy(buffer, offset, buffer, 0, used - offset);
					used -= offset;
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is ObjectDisposedException))
				{
					Console.WriteLine("[socket] " + e);
				}
			}
			Close();
			onClose(this);
		}
	}
}
