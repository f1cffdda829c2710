// Stand-in for FiddlerCore, written from Main's calls: one proxied request with its answer.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Fiddler
{
    public delegate void SessionStateHandler(Session oSession);

    public static class CONFIG
    {
        // turns request and response bodies into text
        public static Encoding oHeaderEncoding = Encoding.UTF8;
    }

    public class HTTPHeaderItem
    {
        public HTTPHeaderItem(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }

    public class HTTPHeaders
    {
        // in the order received
        internal readonly List<HTTPHeaderItem> Items = new List<HTTPHeaderItem>();

        public HTTPHeaderItem this[int index]
        {
            get { return this.Items[index]; }
        }

        public int Count()
        {
            return this.Items.Count;
        }

        internal string this[string name]
        {
            get
            {
                // A missing header gives null here, unlike FiddlerCore, whose name indexer returns
                // an empty string.
                var item = this.Items.FirstOrDefault(o => string.Equals(o.Name, name, System.StringComparison.OrdinalIgnoreCase));
                return item != null ? item.Value : null;
            }
        }
    }

    public class HTTPRequestHeaders : HTTPHeaders
    {
        public string HTTPMethod { get; internal set; }
    }

    public class ClientChatter
    {
        public HTTPRequestHeaders headers = new HTTPRequestHeaders();
    }

    public class ServerChatter
    {
        public HTTPHeaders headers = new HTTPHeaders();
    }

    public class Session
    {
        public ClientChatter oRequest = new ClientChatter();
        public ServerChatter oResponse = new ServerChatter();
        public string fullUrl;
        public byte[] RequestBody;
        public int responseCode;
        public byte[] ResponseBody;
    }
}
