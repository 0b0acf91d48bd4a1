// Stand-in for OfficeDevPnP.Core's AuthenticationManager (package SharePointPnPCoreOnline), which is not
// served here: only the sign-in call SharePointManager (006) uses. For now it only compiles; the issue
// that brings the SharePoint catalog download makes it work.
using System;
using System.Drawing;
using Microsoft.SharePoint.Client;

namespace OfficeDevPnP.Core
{
    public class AuthenticationManager
    {
        public ClientContext GetWebLoginClientContext(string siteUrl, Icon icon = null, bool scriptErrorsSuppressed = true, Uri loginRequestUri = null)
        {
            throw new NotImplementedException();
        }
    }
}
