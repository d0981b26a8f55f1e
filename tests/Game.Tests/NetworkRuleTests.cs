// The patch download's MD5 check against the server stand-in, and the chat stream cut into packets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Protocol;
using Xunit;

public class NetworkRuleTests : GameTest
{
	[Fact]
	public void DownloadFetchesOnlyAFileWhoseMd5Differs()
	{
		string url = Server.Url("/patch/data/data_v" + Server.data.version + ".bytes");
		// The patch file is expected in the persistent data folder under the url's file name.
		string local = Path.Combine(PersistentData, Path.GetFileName(url));
		List<string> events = new List<string>();
		Callback<string> completed = path => events.Add("completed " + path), failed = path => events.Add("failed " + path);
		// The manager reports only through these messenger events; the finally block removes the
		// listeners so later tests do not collect them.
		Messenger<string>.AddListener("OnCompletedDownload", completed);
		Messenger<string>.AddListener("OnFailedDownload", failed);
		try
		{
			// Starts the download coroutine, runs five frames and returns the events it raised,
			// joined in order.
			string Download(string path)
			{
				events.Clear();
				RenvanixDownloadManager manager = RenvanixDownloadManager.Instance;
				manager.StartCoroutine(manager.Download(path, false));
				Run("frames 5");
				return string.Join("; ", events);
			}

			// With no local copy, the file is fetched and the event names the local path.
			Assert.Equal("completed " + local, Download(url));
			Assert.Equal(Server.data.bytes, File.ReadAllBytes(local));
			// An identical local copy is not fetched again, and the event then carries the url
			// instead.
			Assert.Equal("completed " + url, Download(url));
			File.WriteAllText(local, "old");
			// Overwriting the copy changes its MD5, so the next call fetches the server's bytes
			// again.
			Assert.Equal("completed " + local, Download(url));
			Assert.Equal(Server.data.bytes, File.ReadAllBytes(local));
			// A file kept without a checksum on the server fails.
			File.WriteAllText(Path.Combine(PersistentData, "gone.bytes"), "x");
			Assert.Equal("failed " + Server.Url("/patch/data/gone.bytes"), Download(Server.Url("/patch/data/gone.bytes")));
		}
		finally
		{
			Messenger<string>.RemoveListener("OnCompletedDownload", completed);
			Messenger<string>.RemoveListener("OnFailedDownload", failed);
		}
	}

	[Fact]
	public void ChatStreamIsCutIntoWholePackets()
	{
		List<byte[]> packets = new List<byte[]>();
		// Every packet gets sequence 1, and the captured packets are joined into one byte stream.
		PacketSender writer = new PacketSender { Send = bytes => { packets.Add(bytes); return true; }, GetPacketSequence = () => 1 };
		writer.SendPacket((ushort)ChatPacketType.SendMessage, ChatMessageType.Normal, 7u, "Nick", "hello");
		writer.SendPacket((ushort)ChatPacketType.SendMessage, ChatMessageType.Guild, 8u, "Other", "world");
		writer.SendPacket((ushort)ChatPacketType.EnterChannel, 3);
		byte[] stream = packets.SelectMany(p => p).ToArray();

		List<string> received = new List<string>();
		ChatServer chat = new ChatServer
		{
			OnSendMessage = (type, key, nick, message) => { received.Add(type + " " + key + " " + nick + " " + message); return true; },
			OnEnterChannel = channel => { received.Add("channel " + channel); return true; },
		};
		// Port 0 lets the system pick a free port, which is read back for Connect.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			chat.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
			using Socket server = listener.AcceptSocket();
			// Calls Update up to 500 times, 10 ms apart, until the given number of messages has
			// arrived.
			void Pump(int count)
			{
				for (int i = 0; i < 500 && received.Count < count; i++)
				{
					chat.Update();
					Thread.Sleep(10);
				}
			}

			// The first packet and a piece of the second, then the rest of the second with the third in one receive.
			int cut = packets[0].Length + 5;
			server.Send(stream, 0, cut, SocketFlags.None);
			Pump(1);
			server.Send(stream, cut, stream.Length - cut, SocketFlags.None);
			Pump(3);
		}
		finally
		{
			chat.Shutdown();
			listener.Stop();
		}

		// All three arrive once and in order, so the 5 bytes of the second packet from the first
		// receive were joined with the rest.
		Assert.Equal(new[] { "Normal 7 Nick hello", "Guild 8 Other world", "channel 3" }, received);
	}
}
