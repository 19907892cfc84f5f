// Stand-in for the DocuShare client libraries and server: everything is kept in a store folder.
using System.IO;
using Interop.DSServerMap;

namespace Interop.DSGateway
{
    /// <summary>The body of a request or a response.</summary>
    public class ContentData
    {
        public string Text { get; set; }

        /// <summary>Starts the text with an XML declaration; setting Text later replaces it.</summary>
        public void DeclareXML(ref object version, ref object encoding)
        {
            this.Text = string.Format("<?xml version=\"{0}\" encoding=\"{1}\"?>", version, encoding);
        }
    }

    public class ClientRequest
    {
        public ClientRequest()
        {
            this.ContentData = new ContentData();
        }

        public string Method { get; set; }

        public string RequestURI { get; set; }

        public ContentData ContentData { get; private set; }
    }

    public class ServerResponse
    {
        public ServerResponse()
        {
            this.ContentData = new ContentData();
        }

        public ContentData ContentData { get; private set; }
    }

    /// <summary>Where a request goes and for which session.</summary>
    public class AccessData
    {
        public string DocuShareAddress { get; set; }

        public string AuthToken { get; set; }
    }

    public class Settings
    {
        /// <summary>Kept only; the store needs no CGI path.</summary>
        public int AddDSCGI { get; set; }
    }

    public class GatewayHandler
    {
        public GatewayHandler()
        {
            this.DSAccessData = new AccessData();
            this.GatewaySettings = new Settings();
            this.ServerResponse = new ServerResponse();
        }

        public AccessData DSAccessData { get; private set; }

        public Settings GatewaySettings { get; private set; }

        public ServerResponse ServerResponse { get; private set; }

        /// <summary>
        /// Answers the schemata request (POST to "PROPFIND/Server") with the text of the store's
        /// schemas.xml and returns 0. Any other request, or a store without schemas.xml, gives -1.
        /// </summary>
        public int Submit(ClientRequest request)
        {
            Store store = Store.Open(this.DSAccessData.DocuShareAddress);
            if (null == store || !store.Exists() || "POST" != request.Method || "PROPFIND/Server" != request.RequestURI)
            {
                return -1;
            }
            this.ServerResponse = new ServerResponse();
            this.ServerResponse.ContentData.Text = File.ReadAllText(store.SchemaFile);
            return 0;
        }
    }
}
