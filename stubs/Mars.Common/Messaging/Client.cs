// Stand-in for the maker's shared library: talks to the Server of the same name (see
// LocalChannel). Every call opens its own connection.
using System;
using System.Net;
using System.Net.Sockets;
using Mars.Common.Messaging.MessageQueue;
using Mars.Common.Tools;

namespace Mars.Common.Messaging
{
	public class Client
	{
		private readonly string name;

		public Client(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// True when the server of this name answers, false when nothing listens for it, Nothing
		/// when the probe itself failed (no answer in time, a foreign answer, a socket error).
		/// </summary>
		public Maybe<bool> IsServerRunning()
		{
			try
			{
				Envelope answer = Exchange(new Envelope { Type = LocalChannel.Ping });
				if (answer != null && answer.Type == LocalChannel.Pong && (string)answer.Body == name)
				{
					return true.ToMaybe();
				}
				return Maybe<bool>.Nothing;
			}
			catch (Exception e) when (LocalChannel.IsRefused(e))
			{
				return false.ToMaybe();
			}
			catch (Exception)
			{
				return Maybe<bool>.Nothing;
			}
		}

		/// <summary>Returns once the server has received the message; its handler runs later.</summary>
		public void Send(object message)
		{
			Answer(LocalChannel.Wrap(message));
		}

		public TResponse SendAndReceive<TRequest, TResponse>(TRequest request)
		{
			Envelope answer = Answer(LocalChannel.Wrap(request));
			return answer.Body == null ? default(TResponse) : answer.Body.ToObject<TResponse>();
		}

		private Envelope Answer(Envelope request)
		{
			Envelope answer = Exchange(request);
			if (answer == null)
			{
				throw new InvalidOperationException(String.Format("Server '{0}' closed the connection without an answer.", name));
			}
			if (answer.Error != null)
			{
				throw new InvalidOperationException(String.Format("Server '{0}': {1}", name, answer.Error));
			}
			return answer;
		}

		private Envelope Exchange(Envelope request)
		{
			using (var connection = new TcpClient())
			{
				connection.ReceiveTimeout = LocalChannel.Timeout;
				connection.SendTimeout = LocalChannel.Timeout;
				connection.Connect(IPAddress.Loopback, LocalChannel.PortFor(name));
				NetworkStream stream = connection.GetStream();
				LocalChannel.Write(stream, request);
				return LocalChannel.Read(stream);
			}
		}
	}
}
