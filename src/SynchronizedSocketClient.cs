using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// TCP client whose asynchronous completions are queued on the socket threads and handed to
/// OnSynchronizedComplete by Update, on the thread that calls Update. Completions of a socket
/// that was shut down or replaced are dropped.
/// </summary>
public class SynchronizedSocketClient
{
	public delegate void SocketErrorHandler(SocketError error);
	public SocketErrorHandler OnSocketError = delegate { };
	public event Action<SocketAsyncEventArgs> OnSynchronizedComplete;

	private Socket socket;
	private Queue<KeyValuePair<Socket, SocketAsyncEventArgs>> completions = new Queue<KeyValuePair<Socket, SocketAsyncEventArgs>>();

	public bool IsConnected()
	{
		Socket current = socket;
		return current != null && current.Connected;
	}

	public bool Connect(string hostNameOrAddress, int port)
	{
		Shutdown();

		try
		{
			IPAddress address = Dns.GetHostAddresses(hostNameOrAddress)[0];
			socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			socket.NoDelay = true;

			SocketAsyncEventArgs e = CreateEventArgs();
			e.RemoteEndPoint = new IPEndPoint(address, port);
			if(!socket.ConnectAsync(e))
			{
				Enqueue(socket, e);
			}
		}
		catch(Exception exception)
		{
			Debug.LogError("SynchronizedSocketClient.Connect : " + exception.Message);
			return false;
		}

		return true;
	}

	public bool SendPending(byte[] bytes)
	{
		return Pending(bytes, true);
	}

	public bool RecvPending(byte[] buffer)
	{
		return Pending(buffer, false);
	}

	private bool Pending(byte[] buffer, bool isSend)
	{
		Socket current = socket;
		if(current == null || !current.Connected)
		{
			return false;
		}

		SocketAsyncEventArgs e = CreateEventArgs();
		e.SetBuffer(buffer, 0, buffer.Length);
		try
		{
			if(!(isSend ? current.SendAsync(e) : current.ReceiveAsync(e)))
			{
				Enqueue(current, e);
			}
		}
		catch(ObjectDisposedException)
		{
			return false;
		}
		return true;
	}

	/// <summary> Returns true only when a socket was open, so a second call reports nothing. </summary>
	public bool Shutdown()
	{
		Socket current = socket;
		if(current == null)
		{
			return false;
		}
		socket = null;

		try
		{
			current.Shutdown(SocketShutdown.Both);
		}
		catch(SocketException)
		{
		}
		current.Close();

		return true;
	}

	public void Update()
	{
		while(true)
		{
			KeyValuePair<Socket, SocketAsyncEventArgs> completion;
			lock(completions)
			{
				if(completions.Count == 0)
				{
					return;
				}
				completion = completions.Dequeue();
			}

			if(completion.Key != socket)
			{
				continue;
			}

			// A failed operation closes the socket, so IsConnected turns false and a later
			// Shutdown reports nothing.
			if(completion.Value.SocketError != SocketError.Success)
			{
				Shutdown();
			}

			if(OnSynchronizedComplete != null)
			{
				OnSynchronizedComplete(completion.Value);
			}
		}
	}

	private SocketAsyncEventArgs CreateEventArgs()
	{
		Socket owner = socket;
		SocketAsyncEventArgs e = new SocketAsyncEventArgs();
		e.Completed += delegate { Enqueue(owner, e); };
		return e;
	}

	private void Enqueue(Socket owner, SocketAsyncEventArgs e)
	{
		// A receive of no bytes means the other side closed the connection.
		if(e.LastOperation == SocketAsyncOperation.Receive && e.SocketError == SocketError.Success && e.BytesTransferred == 0)
		{
			e.SocketError = SocketError.ConnectionReset;
		}

		lock(completions)
		{
			completions.Enqueue(new KeyValuePair<Socket, SocketAsyncEventArgs>(owner, e));
		}
	}
}
