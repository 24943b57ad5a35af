// Stand-in for the maker's shared library: the wire format and addressing shared by Server and
// Client. A channel named N listens on TCP 127.0.0.1 at a port derived from N (20000..25999), so
// the operating system lets only one process serve a name and frees it when that process ends.
// Each connection carries one exchange: the client writes one line of JSON (an Envelope naming
// the message type and holding its body), the server answers with one line.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mars.Common.Messaging.MessageQueue
{
	public class Envelope
	{
		/// <summary>Full name of the body's type, or one of the LocalChannel control words.</summary>
		public string Type { get; set; }
		public JToken Body { get; set; }
		/// <summary>Set in an answer when the server could not handle the message.</summary>
		public string Error { get; set; }
	}

	public static class LocalChannel
	{
		public const string Ping = "#ping";
		public const string Pong = "#pong";
		public const string Received = "#received";

		/// <summary>Milliseconds one exchange may wait for the other side.</summary>
		public const int Timeout = 10000;

		private const int FirstPort = 20000;
		private const int PortCount = 6000;
		private static readonly Encoding Utf8 = new UTF8Encoding(false);

		public static int PortFor(string name)
		{
			// FNV-1a, so the port is the same in every process and run.
			uint hash = 2166136261;
			foreach (byte b in Utf8.GetBytes(name))
			{
				hash = (hash ^ b) * 16777619;
			}
			return FirstPort + (int)(hash % PortCount);
		}

		/// <summary>
		/// A second port for the same name, outside the range of PortFor, for holding a name
		/// without serving it (SingleInstance).
		/// </summary>
		public static int LockPortFor(string name)
		{
			return PortFor(name) + PortCount;
		}

		public static Envelope Wrap(object message)
		{
			return new Envelope { Type = message.GetType().FullName, Body = JToken.FromObject(message) };
		}

		public static void Write(Stream stream, Envelope envelope)
		{
			byte[] line = Utf8.GetBytes(JsonConvert.SerializeObject(envelope, Formatting.None) + "\n");
			stream.Write(line, 0, line.Length);
			stream.Flush();
		}

		/// <summary>Reads one line; null when the other side closed without sending one.</summary>
		public static Envelope Read(Stream stream)
		{
			var bytes = new MemoryStream();
			int b;
			while ((b = stream.ReadByte()) != '\n')
			{
				if (b < 0)
				{
					return null;
				}
				bytes.WriteByte((byte)b);
			}
			return JsonConvert.DeserializeObject<Envelope>(Utf8.GetString(bytes.ToArray()));
		}

		public static bool IsRefused(Exception e)
		{
			var socketError = e as SocketException;
			return socketError != null && socketError.SocketErrorCode == SocketError.ConnectionRefused;
		}
	}
}
