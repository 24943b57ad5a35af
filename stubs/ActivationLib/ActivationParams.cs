// Stand-in for the licence library's ActivationParams: where and how an activation request would
// be sent. The stand-in never sends one; the values are only kept.
namespace ActivationLib
{
    public class ActivationParams
    {
        public ActivationParams(string[] urls, string url, string request, string key)
        {
            Urls = urls;
            Url = url;
            Request = request;
            Key = key;
        }

        public string[] Urls { get; private set; }
        public string Url { get; private set; }
        public string Request { get; private set; }
        public string Key { get; private set; }
    }
}
