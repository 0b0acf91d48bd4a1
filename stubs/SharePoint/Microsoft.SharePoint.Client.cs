// Stand-in for the SharePoint client object model (package Microsoft.SharePointOnline.CSOM, namespace
// Microsoft.SharePoint.Client), which is not served here: only the members SharePointManager (006) uses.
// The site is a local folder: the appSetting "SharePointSite:<site URL>" names the folder standing in for
// that site, a server-relative URL under the site is a path under that folder, and the documents of a
// library folder are the files in it. As in CSOM, Load queues an object and ExecuteQuery fetches it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace Microsoft.SharePoint.Client
{
    public class ClientObject
    {
        internal ClientContext Context { get; set; }

        /// <summary>
        /// Fetches the object's data from the site (run by ExecuteQuery)
        /// </summary>
        internal virtual void Retrieve()
        {
        }
    }

    public class ClientRuntimeContext
    {
        private readonly List<ClientObject> pending = new List<ClientObject>();

        public bool HasPendingRequest
        {
            get { return pending.Count > 0; }
        }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            pending.Add(clientObject);
        }

        public virtual void ExecuteQuery()
        {
            foreach (ClientObject clientObject in pending)
            {
                clientObject.Retrieve();
            }
            pending.Clear();
        }
    }

    public class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl)
        {
            SiteFolder = ConfigurationManager.AppSettings["SharePointSite:" + webFullUrl];
            if (string.IsNullOrEmpty(SiteFolder))
            {
                throw new InvalidOperationException("No folder stands in for the SharePoint site " + webFullUrl + ": set appSetting SharePointSite:" + webFullUrl);
            }
            Web = new Web { Context = this, SiteUrl = webFullUrl };
        }

        public Web Web { get; }

        internal string SiteFolder { get; }

        /// <summary>
        /// The local path of a server-relative URL under the site
        /// </summary>
        internal string LocalPath(string serverRelativeUrl)
        {
            if (!serverRelativeUrl.StartsWith(Web.SiteRelativeUrl + "/", StringComparison.OrdinalIgnoreCase))
            {
                throw new FileNotFoundException("Not under the site " + Web.SiteUrl + ": " + serverRelativeUrl);
            }
            string underSite = serverRelativeUrl.Substring(Web.SiteRelativeUrl.Length).TrimStart('/');
            return Path.Combine(SiteFolder, underSite.Replace('/', Path.DirectorySeparatorChar));
        }
    }

    public class Web : ClientObject
    {
        internal string SiteUrl { get; set; }

        internal string SiteRelativeUrl
        {
            get { return Uri.UnescapeDataString(new Uri(SiteUrl).AbsolutePath).TrimEnd('/'); }
        }

        public string ServerRelativeUrl { get; private set; }

        internal override void Retrieve()
        {
            ServerRelativeUrl = SiteRelativeUrl.Length == 0 ? "/" : SiteRelativeUrl;
        }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            return new Folder { Context = Context, Files = new FileCollection { Context = Context, FolderUrl = serverRelativeUrl } };
        }
    }

    public class Folder : ClientObject
    {
        public FileCollection Files { get; internal set; }
    }

    public class FileCollection : ClientObject, IEnumerable<File>
    {
        private List<File> files;

        internal string FolderUrl { get; set; }

        internal override void Retrieve()
        {
            files = new DirectoryInfo(Context.LocalPath(FolderUrl)).GetFiles()
                .Select(file => new File { Name = file.Name, TimeLastModified = file.LastWriteTimeUtc, ServerRelativeUrl = FolderUrl.TrimEnd('/') + "/" + file.Name })
                .ToList();
        }

        public IEnumerator<File> GetEnumerator()
        {
            if (files == null)
            {
                throw new InvalidOperationException("The collection has not been initialized: Load it and ExecuteQuery first.");
            }
            return files.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class File : ClientObject
    {
        public string Name { get; internal set; }

        public DateTime TimeLastModified { get; internal set; }

        public string ServerRelativeUrl { get; internal set; }

        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            return new FileInformation { Stream = System.IO.File.OpenRead(context.LocalPath(serverRelativeUrl)) };
        }
    }

    public class FileInformation : IDisposable
    {
        public Stream Stream { get; internal set; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}
