// Stand-in for the maker's shared library: tells whether this process is the first to hold a
// name. A named mutex does not cross processes under Mono, and neither do FileShare modes or
// FileStream.Lock there, so the holder keeps a listening socket on 127.0.0.1 at a port derived
// from the name (LocalChannel.LockPortFor): the operating system lets one process bind it and
// frees it when that process ends. Placed in Mars.Common.Tools, the namespace its callers import.
using System;
using System.Net;
using System.Net.Sockets;
using Mars.Common.Messaging.MessageQueue;

namespace Mars.Common.Tools
{
	public class SingleInstance
	{
		// Kept so the port stays held for the life of this object.
		private readonly TcpListener holder;

		/// <param name="name">Name shared by all instances of the program.</param>
		/// <param name="perUser">True to count only the current user's processes.</param>
		/// <param name="keepHeld">
		/// True to hold the name while this object lives, so later processes are not first; false
		/// to only test whether another process holds it now.
		/// </param>
		public SingleInstance(string name, bool perUser, bool keepHeld)
		{
			string key = perUser ? name + "@" + Environment.UserName : name;
			var listener = new TcpListener(IPAddress.Loopback, LocalChannel.LockPortFor(key));
			try
			{
				listener.Start();
			}
			catch (SocketException e) when (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
			{
				IsFirstInstance = false;
				return;
			}
			IsFirstInstance = true;
			if (keepHeld)
			{
				holder = listener;
			}
			else
			{
				listener.Stop();
			}
		}

		public bool IsFirstInstance { get; }
	}
}
