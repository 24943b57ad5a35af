// Stand-in for the maker's shared library: a small HTTP server on 127.0.0.1 that answers a
// presence probe (GET /ping -> "pong"), so another process can find a running instance.
// Port setting, first found wins:
//   environment variable MARS_HTTP_PORT,
//   appSettings key "Mars.Common.HttpPort" in the application's .config file,
//   default 18765.
using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading;

namespace Mars.Common.Messaging
{
	public class ServerHttp
	{
		internal const string ProbePath = "/ping";
		internal const string ProbeAnswer = "pong";
		private const int DefaultPort = 18765;

		private HttpListener listener;

		internal static int Port
		{
			get
			{
				int port;
				string setting = Environment.GetEnvironmentVariable("MARS_HTTP_PORT");
				if (String.IsNullOrEmpty(setting))
				{
					setting = ConfigurationManager.AppSettings["Mars.Common.HttpPort"];
				}
				return Int32.TryParse(setting, out port) && port > 0 && port < 65536 ? port : DefaultPort;
			}
		}

		internal static string Prefix => String.Format("http://127.0.0.1:{0}/", Port);

		/// <summary>Throws when the port cannot be taken (for one, another instance holds it).</summary>
		public void Start()
		{
			var newListener = new HttpListener();
			newListener.Prefixes.Add(Prefix);
			newListener.Start();
			listener = newListener;
			new Thread(() => Listen(newListener)) { IsBackground = true, Name = "HTTP server" }.Start();
		}

		public void Stop()
		{
			listener?.Close();
			listener = null;
		}

		private static void Listen(HttpListener owner)
		{
			while (owner.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = owner.GetContext();
				}
				catch (Exception)
				{
					// Stop closed the listener.
					return;
				}

				try
				{
					HttpListenerResponse response = context.Response;
					bool isProbe = context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == ProbePath;
					response.StatusCode = isProbe ? 200 : 404;
					byte[] body = Encoding.UTF8.GetBytes(isProbe ? ProbeAnswer : "not found");
					response.ContentType = "text/plain; charset=utf-8";
					response.ContentLength64 = body.Length;
					response.OutputStream.Write(body, 0, body.Length);
					response.Close();
				}
				catch (Exception)
				{
					// The client went away; keep serving.
				}
			}
		}
	}
}
