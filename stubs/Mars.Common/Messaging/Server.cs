// Stand-in for the maker's shared library: serves a named local channel (see LocalChannel) and
// hands each incoming message to the handler registered for its type. Handlers run on the
// server's own thread, one message at a time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mars.Common.Messaging.MessageQueue;
using Newtonsoft.Json.Linq;

namespace Mars.Common.Messaging
{
	public class Server
	{
		private class Handler
		{
			public Type MessageType;
			public bool Answers;
			public Func<object, object> Invoke;
		}

		private readonly string name;
		private readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();
		private TcpListener listener;

		public Server(string name)
		{
			this.name = name;
		}

		/// <summary>One-way message: the client is released before the handler runs.</summary>
		public void RegisterMessageHandler<TMessage>(Action<TMessage> handler)
		{
			handlers[typeof(TMessage).FullName] = new Handler
			{
				MessageType = typeof(TMessage),
				Invoke = message => { handler((TMessage)message); return null; },
			};
		}

		/// <summary>Request/answer message: the client waits for the handler's result.</summary>
		public void RegisterMessageHandler<TRequest, TResponse>(Func<TRequest, TResponse> handler)
		{
			handlers[typeof(TRequest).FullName] = new Handler
			{
				MessageType = typeof(TRequest),
				Answers = true,
				Invoke = request => handler((TRequest)request),
			};
		}

		/// <summary>Throws when another process (or server) already serves this name.</summary>
		public void Start()
		{
			if (listener != null)
			{
				throw new InvalidOperationException("The server is already started.");
			}
			var newListener = new TcpListener(IPAddress.Loopback, LocalChannel.PortFor(name));
			try
			{
				newListener.Start();
			}
			catch (SocketException e) when (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
			{
				throw new InvalidOperationException(String.Format("Another process already serves '{0}'.", name), e);
			}
			listener = newListener;
			new Thread(() => Listen(newListener)) { IsBackground = true, Name = "Messaging server " + name }.Start();
		}

		public void Stop()
		{
			// Closing the socket ends the accept loop; a handler that is running finishes first.
			listener?.Stop();
			listener = null;
		}

		private void Listen(TcpListener owner)
		{
			while (true)
			{
				TcpClient connection;
				try
				{
					connection = owner.AcceptTcpClient();
				}
				catch (Exception)
				{
					// Stop closed the listener.
					return;
				}

				try
				{
					Serve(connection);
				}
				catch (Exception e)
				{
					Trace.TraceError("Messaging server {0}: {1}", name, e);
				}
				finally
				{
					connection.Close();
				}
			}
		}

		private void Serve(TcpClient connection)
		{
			connection.ReceiveTimeout = LocalChannel.Timeout;
			connection.SendTimeout = LocalChannel.Timeout;
			NetworkStream stream = connection.GetStream();

			Envelope request = LocalChannel.Read(stream);
			if (request == null)
			{
				return;
			}
			if (request.Type == LocalChannel.Ping)
			{
				LocalChannel.Write(stream, new Envelope { Type = LocalChannel.Pong, Body = name });
				return;
			}

			Handler handler;
			if (!handlers.TryGetValue(request.Type ?? "", out handler))
			{
				LocalChannel.Write(stream, new Envelope { Error = String.Format("No handler for '{0}'.", request.Type) });
				return;
			}
			object message = (request.Body ?? JValue.CreateNull()).ToObject(handler.MessageType);

			if (!handler.Answers)
			{
				LocalChannel.Write(stream, new Envelope { Type = LocalChannel.Received });
				connection.Close();
				handler.Invoke(message);
				return;
			}

			Envelope answer;
			try
			{
				answer = LocalChannel.Wrap(handler.Invoke(message));
			}
			catch (Exception e)
			{
				answer = new Envelope { Error = e.Message };
			}
			LocalChannel.Write(stream, answer);
		}
	}
}
