// Stand-in for the maker's shared library: probes the ServerHttp of a running instance (same
// port setting, see ServerHttp.cs).
using System;
using System.IO;
using System.Net;
using Mars.Common.Tools;

namespace Mars.Common.Messaging
{
	public class ClientHttp
	{
		private const int TimeoutMs = 3000;

		/// <summary>
		/// True when the probe is answered, false when nothing listens on the port or something
		/// else answers there, Nothing when the probe itself failed (timeout, network error).
		/// </summary>
		public Maybe<bool> IsServerRunning()
		{
			var request = (HttpWebRequest)WebRequest.Create(ServerHttp.Prefix.TrimEnd('/') + ServerHttp.ProbePath);
			request.Timeout = TimeoutMs;
			request.ReadWriteTimeout = TimeoutMs;
			request.Proxy = null;
			try
			{
				using (var response = (HttpWebResponse)request.GetResponse())
				using (var reader = new StreamReader(response.GetResponseStream()))
				{
					return (response.StatusCode == HttpStatusCode.OK && reader.ReadToEnd() == ServerHttp.ProbeAnswer).ToMaybe();
				}
			}
			catch (WebException e) when (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.ProtocolError)
			{
				return false.ToMaybe();
			}
			catch (Exception)
			{
				return Maybe<bool>.Nothing;
			}
		}
	}
}
