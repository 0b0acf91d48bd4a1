/*
 * Contract that assembles configuration. It produces a list of ConfigurationObject, a
 * SearchValidator built from a client XElement plus the sender and per-field recipient domains,
 * supervisor details for one client, and an audit mailbox name.
 */
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System.Collections.Generic;
using System.Xml.Linq;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IAppConfiguration
    {
        List<ConfigurationObject> BuildConfigurationObject();

        SearchValidator BuildSearchFeatures(XElement clientNode, string type, string FromAddress, List<string> ToDomains, List<string> CcDomains, List<string> BccDomains);

        FourEyeCheckSupervisorDetails BuildConfigurationObject4EyeCheck(string clientName);

        string GetAuditMailboxName(string clientName);
    }
}
