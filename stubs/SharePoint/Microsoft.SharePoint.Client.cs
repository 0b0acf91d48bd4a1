// Stand-in for the SharePoint client object model (package Microsoft.SharePointOnline.CSOM, namespace
// Microsoft.SharePoint.Client), which is not served here: only the members SharePointManager (006) uses.
// For now it only compiles; the issue that brings the SharePoint catalog download makes it work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;

namespace Microsoft.SharePoint.Client
{
    public class ClientObject
    {
    }

    public class ClientRuntimeContext
    {
        public bool HasPendingRequest
        {
            get { throw new NotImplementedException(); }
        }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            throw new NotImplementedException();
        }

        public virtual void ExecuteQuery()
        {
            throw new NotImplementedException();
        }
    }

    public class ClientContext : ClientRuntimeContext
    {
        public Web Web
        {
            get { throw new NotImplementedException(); }
        }
    }

    public class Web : ClientObject
    {
        public string ServerRelativeUrl
        {
            get { throw new NotImplementedException(); }
        }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            throw new NotImplementedException();
        }
    }

    public class Folder : ClientObject
    {
        public FileCollection Files
        {
            get { throw new NotImplementedException(); }
        }
    }

    public class FileCollection : ClientObject, IEnumerable<File>
    {
        public IEnumerator<File> GetEnumerator()
        {
            throw new NotImplementedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class File : ClientObject
    {
        public string Name
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime TimeLastModified
        {
            get { throw new NotImplementedException(); }
        }

        public string ServerRelativeUrl
        {
            get { throw new NotImplementedException(); }
        }

        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            throw new NotImplementedException();
        }
    }

    public class FileInformation : IDisposable
    {
        public Stream Stream
        {
            get { throw new NotImplementedException(); }
        }

        public void Dispose()
        {
        }
    }
}
