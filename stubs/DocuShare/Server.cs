// Stand-in for the DocuShare client libraries and server: everything is kept in a store folder.
using System;
using Interop.DSITEMENUMLib;

namespace Interop.DSServerMap
{
    /// <summary>
    /// The connection to a server. DocuShareAddress is the file: URL of the store folder, e.g.
    /// file:///tmp/store.
    /// </summary>
    public class Server
    {
        public string DocuShareAddress { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }

        /// <summary>Kept only; the stand-in never shows dialogs.</summary>
        public int Options { get; set; }

        /// <summary>Names the session; null when logged off.</summary>
        public string AuthToken { get; private set; }

        /// <summary>
        /// Returns 0 when the address names a store folder that holds schemas.xml and the user
        /// name is not empty, -1 otherwise. The password is not checked.
        /// </summary>
        public int Logon()
        {
            this.Logoff();
            Store store = Store.Open(this.DocuShareAddress);
            if (null == store || !store.Exists() || string.IsNullOrEmpty(this.UserName))
            {
                return -1;
            }
            this.AuthToken = this.UserName + "-" + Guid.NewGuid().ToString("N");
            return 0;
        }

        public void Logoff()
        {
            this.AuthToken = null;
        }

        /// <summary>
        /// Gives the root collection for "Server", a stored item for its handle (e.g.
        /// "Collection-12"), or a new unsaved item for "Collection" or a class name of the schemas.
        /// Anything else throws.
        /// </summary>
        public object CreateObject(string name)
        {
            Store store = Store.Open(this.DocuShareAddress);
            if (null == store)
            {
                throw new InvalidOperationException("Not a store address: " + this.DocuShareAddress);
            }
            if (Store.Root == name)
            {
                return new Item(store, "Collection", Store.Root);
            }
            if (store.Contains(name))
            {
                return Item.Load(store, name);
            }
            if ("Collection" == name || store.IsClass(name))
            {
                return new Item(store, name, null);
            }
            throw new ArgumentException("Unknown class or handle: " + name);
        }
    }
}
