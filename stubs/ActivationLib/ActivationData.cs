// Stand-in for the licence library's ActivationData: what the licence service knows about an
// activation. The stand-in only ever hands out an empty one.
namespace Activation.Shared
{
    public class ActivationData
    {
        public string sSerialNumber = string.Empty;
        public string sAuthenticationCode = string.Empty;
    }
}
