using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Enthält Methoden für die Manipulation von in XMLfile definierten Daten
    /// </summary>
    public interface IXMLParser
    {
        /// <summary>
        /// Extrahiert Elemente aus XML-Datei basierend auf dem Tag-Namen
        /// </summary>
        /// <param name="tagName">Tag-Name</param>
        /// <returns>Liste der XML-Werte</returns>
        List<string> GetXMLElementsByTag(string tagName);

        /// <summary>
        /// Speichert den gesehenen Status des DP-Textes als booleschen Wert in schema.xml
        /// </summary>
        /// <param name="isSeen">DP-Text gesehene boolesche Wert des Status</param>
        void SetDPSeenValue(bool isSeen);

        /// <summary>
        /// Extrahiert Elemente aus XML-Datei
        /// </summary>
        /// <returns>Liste der XML-Werte</returns>
        List<XElement> GetToolVersion(out string toolversion, out string copyRight, out bool seenDPText, out string isAdminBuild, out string languageCulture);

        /// <summary>
        /// Extrahiert Elemente aus XML-Datei basierend auf dem Client-Namen
        /// </summary>
        /// <param name="clientName">Client-Name</param>
        /// <returns>Element der XML-Werte</returns>
        XElement GetXMLElementsByClientName(string clientName, string fromAddress, out string toolversion, out string isAdminBuild, out string languageCulture);

        /// <summary>
        /// Extrahiert Elemente aus XML-Datei basierend auf dem Tag-Namen
        /// </summary>
        /// <param name="tagName">Tag-Name</param>
        /// <param name="element">Übergeordnetes Element</param>
        /// <returns>Liste der XML-Werte</returns>
        List<string> GetXMLElementsByTag(string tagName, XElement element);

        /// <summary>
        /// Extrahiert den Wert nach Attributname aus dem Element
        /// </summary>
        /// <param name="attributeName">Attributname</param>
        /// <param name="element">Übergeordnetes Element der XML</param>
        /// <returns>Attributwert</returns>
        bool GetXMLElementAttribute(string attributeName, XElement element);

        /// <summary>
        /// Holt Wert nach Attributname vom Element als Integer
        /// </summary>
        /// <param name="attributeName">Attributname</param>
        /// <param name="element">Übergeordnetes Element der XML</param>
        /// <returns>Attributwert</returns>
        int GetXMLElementAttributeInteger(string attributeName, XElement element);

        /// <summary>
        /// Extraktion Wert auf Attributnamen von Element als String
        /// </summary>
        /// <param name="attributeName">Attributname</param>
        /// <param name="element">Übergeordnetes Element der XML</param>
        /// <returns>Attributwert</returns>
        string GetXMLElementAttributeString(string attributeName, XElement element);
    }
}
