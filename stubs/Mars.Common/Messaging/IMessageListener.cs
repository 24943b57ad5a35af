// Stand-in for the maker's shared library: a component that listens for messages from other
// processes between Start and Stop.
namespace Mars.Common.Messaging
{
	public interface IMessageListener
	{
		void Start();
		void Stop();
	}
}
