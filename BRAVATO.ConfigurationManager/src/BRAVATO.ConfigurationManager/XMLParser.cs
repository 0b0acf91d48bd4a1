/*
 * Reads per-client settings from XML files. A mapping file, named by the
 * ClientConfigMappingFilePath app setting, links a client ID to the path of that client's config
 * file. The other methods load that file to read its root attributes and Client elements. The
 * ClientID given to the constructor decides which file the parameterless lookups use.
 * SetDPSeenValue writes back the SeenDataPrivacy flag that the GetToolVersion overloads parse as a
 * bool.
 */
using Ralvibex.OutboundEmailValidation.BL.Modules;
using BRAVATO.ConfigurationManager.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml.Linq;

namespace BRAVATO.ConfigurationManager
{

    public class XMLParser : IXMLParser, Ralvibex.OutboundEmailValidation.BL.Modules.IXMLParser
    {
        private const string Domain = "Domain";
        private const string Client = "Client";
        private const string AccountName = "AccountName";
        private const string Name = "Name";
        private const string Default = "Default";
        private const string ToolVersion = "ToolVersion";
        private const string CopyRight = "CopyRight";
        private const string SeenDataPrivacy = "SeenDataPrivacy";
        /// <summary>
        /// Set once by the constructor; the default 0 selects the mapping entry whose ID is "0".
        /// </summary>
        private int ClientID { get; set; }
        private string IsAdminAccess = "N";
        private const string IsAdminBuild = "IsAdminBuild";
        private const string Language = "Language";

        public XMLParser(int ClientID = 0)
        {
            this.ClientID = ClientID;
        }

        public List<string> GetXMLElementsByTag(string tagName)
        {
            return GetXMLElementsByTag(tagName, XDocument.Load(GetXMLFilePath(this.ClientID)).Root);
        }

        public List<string> GetXMLElementsByTag(string tagName, XElement element)
        {
            List<string> items = new List<string>();
            // Each matching descendant's child nodes are cast to XText, so a nested element would
            // make the loop throw. Values are lowercased and trimmed, e.g. " Example.COM " becomes
            // "example.com".
            foreach (XText node in element.Descendants(tagName).ToList().Nodes())
            {
                items.Add(node.Value.ToLower().Trim());
            }
            return items;
        }

        public bool GetXMLElementAttribute(string attributeName, XElement element)
        {
            // bool.Parse accepts True or False in any casing and throws on anything else; a
            // missing attribute throws as well.
            return bool.Parse(element.Attribute(attributeName).Value);
        }
        public string GetXMLElementAttributeString(string attributeName, XElement element)
        {
            return element.Attribute(attributeName).Value.ToString();
        }
        public int GetXMLElementAttributeInteger(string attributeName, XElement element)
        {
            return int.Parse(element.Attribute(attributeName).Value);
        }

        public string GetXMLFilePath(int ClientID)
        {
            XDocument doc = XDocument.Load(System.Configuration.ConfigurationManager.AppSettings["ClientConfigMappingFilePath"]);

            string FileUrl = "";
            try
            {
                // Takes the first Client whose ID child equals the ID text. With no match,
                // ElementAt(0) throws; the error is logged and an empty path is returned, so the
                // caller's XDocument.Load then fails.
                FileUrl = doc.Descendants(Client).Where(x => x.Element("ID").Value == ClientID.ToString()).
                                      Select(client => client).ElementAt(0).Element("ConfigPath").Value;
            }
            catch (Exception ex)
            {

                Logger.WriteToErrLog(ex);
            }
            return FileUrl;
        }
        public string GetXMLFilePath()
        {
            Logger.WriteToErrLog(new Exception(), "xmlparser");
            return GetXMLFilePath(this.ClientID);
        }

        public ClientConfigInfo GetToolVersion(int ClientID)
        {
            try
            {
                ClientConfigInfo objclientconfigInfo = new ClientConfigInfo();
                XDocument doc = XDocument.Load(GetXMLFilePath(ClientID));
                objclientconfigInfo.Toolversion = (doc.Root.Attribute(ToolVersion).Value).ToString();
                objclientconfigInfo.IsAdminBuild = (doc.Root.Attribute(IsAdminBuild).Value).ToString();
                objclientconfigInfo.CopyRight = (doc.Root.Attribute(CopyRight).Value).ToString();
                // SeenDataPrivacy must hold a bool string; any parse or missing-attribute failure
                // is logged and null is returned.
                objclientconfigInfo.SeenDPText = Boolean.Parse((doc.Root.Attribute(SeenDataPrivacy).Value).ToString());
                objclientconfigInfo.LanguageCulture = (doc.Root.Attribute(Language).Value).ToString();
                objclientconfigInfo.XmlElements = doc.Descendants(Client).ToList();
                return objclientconfigInfo;
            }
            catch (Exception ex)
            {

                Logger.WriteToErrLog(ex, "GetToolVersion");
                return null;
            }
        }

        public void SetDPSeenValue(bool isSeen)
        {
            var xmlFilePath = GetXMLFilePath();

            XDocument doc = XDocument.Load(xmlFilePath);
            if (isSeen) {
                // Writing "True" or "False" keeps the value readable by Boolean.Parse in
                // GetToolVersion.
                doc.Root.Attribute(SeenDataPrivacy).Value = "True";
            }
            else {
                doc.Root.Attribute(SeenDataPrivacy).Value = "False";
            }
            
            // Saves over the same file that was loaded; nothing here catches load or save errors.
            doc.Save(xmlFilePath);
        }

        /// <summary>
        /// Performs the same reads as GetToolVersion(int), but for the constructor's ClientID and
        /// with no catch, so a missing attribute or bad bool reaches the caller.
        /// </summary>
        public List<XElement> GetToolVersion(out string toolversion, out string copyRight, out bool seenDPText, out string isAdminBuild, out string languageCulture)
        {
            XDocument doc = XDocument.Load(GetXMLFilePath());
            toolversion = doc.Root.Attribute(ToolVersion).Value.ToString();
            isAdminBuild = doc.Root.Attribute(IsAdminBuild).Value.ToString();
            copyRight = doc.Root.Attribute(CopyRight).Value.ToString();
            seenDPText = Boolean.Parse(doc.Root.Attribute(SeenDataPrivacy).Value.ToString());
            languageCulture = doc.Root.Attribute(Language).Value.ToString();
            return doc.Descendants(Client).ToList();
        }


        public XElement GetXMLElementsByClientName(string clientName, string fromAddress, out string toolversion, out string isAdminBuild, out string languageCulture)
        {
            
            try
            {
                var xmlFilePath = GetXMLFilePath();

                XDocument doc = XDocument.Load(xmlFilePath);
                toolversion = doc.Root.Attribute(ToolVersion).Value.ToString();
                isAdminBuild = doc.Root.Attribute(IsAdminBuild).Value.ToString();
                languageCulture = doc.Root.Attribute(Language).Value.ToString();

                // clientName is compared with the lowercased AccountName, so it must already be
                // lowercase to match. Every Client needs AccountName and Default attributes, or
                // the lookup throws and the catch returns null.
                var element = doc.Descendants(Client).
                Where(x => x.Attribute(AccountName).Value.ToString().ToLower() == clientName).FirstOrDefault();
                var defauteElement = doc.Descendants(Client).
                Where(x => x.Attribute(Default).Value.ToString() == "Y").FirstOrDefault();

                // An account match takes precedence; otherwise the client marked Default="Y" is
                // used, and null means neither exists.
                if (element != null)
                {
                    return element;
                }
                else if (defauteElement != null)
                {
                    return defauteElement;
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "GetXMLElementsByClientName");
                // Out parameters must be assigned before returning, so the catch sets them to
                // empty strings.
                toolversion = string.Empty;
               
                isAdminBuild = string.Empty;
                languageCulture = string.Empty;
                return null;
            }
        }
    }
}
