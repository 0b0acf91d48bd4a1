// Stand-in for OfficeDevPnP.Core's AuthenticationManager (package SharePointPnPCoreOnline), which is not
// served here: only the sign-in call SharePointManager (006) uses. There is no web login: the context is
// the site's stand-in folder, named by the appSetting "SharePointSite:<site URL>"; the icon of the login
// window is not used.
using System;
using System.Drawing;
using Microsoft.SharePoint.Client;

namespace OfficeDevPnP.Core
{
    public class AuthenticationManager
    {
        public ClientContext GetWebLoginClientContext(string siteUrl, Icon icon = null, bool scriptErrorsSuppressed = true, Uri loginRequestUri = null)
        {
            return new ClientContext(siteUrl);
        }
    }
}
