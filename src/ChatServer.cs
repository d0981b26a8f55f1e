/*
 * Wraps a socket client for the chat protocol. Packets built by ChatSender are queued under a lock
 * and flushed on the next Update, and each request takes the next sequence number under a second
 * lock. Socket completions arrive in OnComplete. On connect it clears the receive buffer, raises
 * OnConnect and posts a receive. Each received block is appended to BufferBlock and consumed by
 * the inherited Parse before the receive is re-armed. Failed operations, zero-byte receives and
 * disconnects raise OnDisconnect.
 */
using Protocol;
using System.Net.Sockets;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChatServer : Protocol.ChatReceiver
{
	public delegate void ConnectionEventHandler();
	public ConnectionEventHandler OnConnect = delegate { };
	public ConnectionEventHandler OnDisconnect = delegate { };
	
	private object		sendQueueLock;
	private object		packetSeqLock;

	public ChatServer()
	{
		this.BufferBlock = new BufferBlock(RecvBufferSize * 4);

		// Socket
		Socket = new SynchronizedSocketClient();
		Socket.OnSynchronizedComplete += OnComplete;

		// Sender
		Sender = new ChatSender();
		Sender.Send += delegate(byte[] bytes)
		{
			lock(sendQueueLock)
			{
				SendQueue.Enqueue(bytes);
			}
			
			return true;
		};
		
		Sender.GetPacketSequence += delegate
		{
			uint result;
			lock(packetSeqLock)
			{
				// The post-increment gives the first packet 0 and the next one 1.
				result = PacketSeq++;	
			}
			return result;
		};
		
		SendQueue = new Queue();
		sendQueueLock = new object();
		PacketSeq = 0;
		packetSeqLock = new object();
	}
	
	/// <summary> Properties </summary>
    public SynchronizedSocketClient Socket { get; private set; }
    public ChatSender Sender { get; private set; }
	public int RecvBufferSize
	{
		get { return 4096; }
	}

	private BufferBlock BufferBlock { get; set; }
    private Queue SendQueue { get; set; }
	private uint PacketSeq { get; set; }

	private bool ResetNetwork()
	{
		this.BufferBlock.Reset();
	
		return true;
	}
	
	/// <summary> Network methods </summary>
	public bool Connect(string hostNameOrAddress, int port)
	{
		return Socket.Connect(hostNameOrAddress, port);
	}
	
	/// <summary>
	/// Raises OnDisconnect only when Shutdown reports true, and returns true either way.
	/// </summary>
	public bool Disconnect()
	{
		if(Socket.Shutdown())
		{
			OnDisconnect();
		}

		return true;
	}
	
	public bool Shutdown()
	{
		Socket.Shutdown();
		
		return true;
	}
	
	private bool RecvPending()
	{
		byte[] recvBuffer = new byte[RecvBufferSize];
		
		return Socket.RecvPending(recvBuffer);
	}
	
	/// <summary>
	/// Flushes every queued packet to the socket before letting it process completions.
	/// </summary>
	public bool Update()
	{
		lock(sendQueueLock)
		{
			while(0 < SendQueue.Count)
			{
				byte[] queuedBytes = SendQueue.Dequeue() as byte[];
				Socket.SendPending(queuedBytes);
			}
		}
		
		if(Socket != null)
		{
			Socket.Update();
		}
		
		return true;
	}
	
	private void OnComplete(SocketAsyncEventArgs e)
    {
		if(e.SocketError != SocketError.Success)
		{
			Socket.OnSocketError(e.SocketError);
			OnDisconnect();
		}
		else if(e.LastOperation == SocketAsyncOperation.Connect)
		{
			this.ResetNetwork();	
			
			OnConnect();

			this.RecvPending();
		}
		else if(e.LastOperation == SocketAsyncOperation.Disconnect)
		{
			OnDisconnect();
		}
		else if(e.LastOperation == SocketAsyncOperation.Send)
		{
		}
		else if(e.LastOperation == SocketAsyncOperation.Receive)
		{
			// A zero-byte receive means the peer closed the connection.
			if(e.BytesTransferred == 0)
			{
				this.Disconnect();
			}
			else if(e.SocketError == SocketError.Success)
			{
				this.RecvStreamingDecoding(e.Buffer, 0, e.BytesTransferred);

				this.BufferBlock.PushBackUsage(e.Buffer, e.BytesTransferred);
				// Parse returns how many bytes formed whole packets; the rest stays buffered until
				// the next receive completes them.
				int parsedSize = this.Parse(this.BufferBlock.Storage, this.BufferBlock.Usage);
				this.BufferBlock.PopFrontUsage(parsedSize);
				
				this.RecvPending();
			}
			else if(e.SocketError == SocketError.ConnectionReset || e.SocketError == SocketError.TimedOut)
			{
				OnDisconnect();
			}
		}
    }
	
	private void SendStreamingEncoding(byte[] bytes, int length)
	{
	}
	
	private void RecvStreamingDecoding(byte[] bytes, int offset, int length)
	{
	}
}
