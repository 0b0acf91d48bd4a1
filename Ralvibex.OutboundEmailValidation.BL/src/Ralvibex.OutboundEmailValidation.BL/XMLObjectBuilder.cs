/*
 * Defines the classes XmlSerializer uses to read a client configuration: a Client holds Features,
 * each Feature holds Checks, and each Check carries its valid values, error and warning texts and
 * format settings. The outer class only groups these nested types and holds no data. Flags such as
 * Enabled, FourEyeCheck and IsFeatureEnabled are kept as strings, so whatever reads them decides
 * how the text is interpreted.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ralvibex.OutboundEmailValidation.BL
{
    /// <summary>
    /// XML mapping class for Config
    /// </summary>
    public class XMLObjectBuilder
    {
        public XMLObjectBuilder() { }

        /// <summary>
        /// XmlRoot matters only when this type is the root being deserialized; when nested, the
        /// element name comes from the XmlElement attribute on the owning property. Every Val child
        /// goes straight into the list, with no wrapper element.
        /// </summary>
        [XmlRoot(ElementName = "ValidValues")]
        public class ValidValues
        {

            [XmlElement(ElementName = "Val")]
            public List<string> Val { get; set; }
        }

        [XmlRoot(ElementName = "Error")]
        public class Error
        {

            [XmlElement(ElementName = "Text")]
            public string Text { get; set; }

            [XmlAttribute(AttributeName = "Enabled")]
            public string Enabled { get; set; }

            [XmlAttribute(AttributeName = "FourEyeCheck")]
            public string FourEyeCheck { get; set; }
        }

        /// <summary>
        /// Maps a single Error child rather than a list, so this model holds one error entry for
        /// each Errors element.
        /// </summary>
        [XmlRoot(ElementName = "Errors")]
        public class Errors
        {

            [XmlElement(ElementName = "Error")]
            public Error Error { get; set; }
        }

        [XmlRoot(ElementName = "Warning")]
        public class Warning
        {

            [XmlElement(ElementName = "Text")]
            public string Text { get; set; }

            [XmlAttribute(AttributeName = "Enabled")]
            public string Enabled { get; set; }
        }

        [XmlRoot(ElementName = "Warnings")]
        public class Warnings
        {

            [XmlElement(ElementName = "Warning")]
            public Warning Warning { get; set; }
        }

        /// <summary>
        /// Name is read from an attribute on the Check element and the other settings from child
        /// elements; a setting missing from the XML leaves its property null.
        /// </summary>
        [XmlRoot(ElementName = "Check")]
        public class Check
        {
            [XmlElement(ElementName = "ValidValues")]
            public ValidValues ValidValues { get; set; }

            [XmlElement(ElementName = "IsFeatureEnabled")]
            public string IsFeatureEnabled { get; set; }

            [XmlElement(ElementName = "HideOnSuccess")]
            public string HideOnSuccess { get; set; }

            [XmlElement(ElementName = "NotCondition")]
            public string NotCondition { get; set; }

            [XmlElement(ElementName = "Errors")]
            public Errors Errors { get; set; }

            [XmlElement(ElementName = "Warnings")]
            public Warnings Warnings { get; set; }

            [XmlAttribute(AttributeName = "Name")]
            public string Name { get; set; }

            [XmlElement(ElementName = "FileFormat")]
            public string FileFormat { get; set; }

            [XmlElement(ElementName = "Separator")]
            public string Separator { get; set; }

            [XmlElement(ElementName = "DateFormat")]
            public string DateFormat { get; set; }

            [XmlElement(ElementName = "FileNameRecipientDomainCheck")]
            public string FileNameRecipientDomainCheck { get; set; }

            [XmlElement(ElementName = "PseudoNameLength")]
            public string PseudoNameLength { get; set; }
        }

        [XmlRoot(ElementName = "Checks")]
        public class Checks
        {

            /// <summary>
            /// Repeated Check elements directly under Checks fill this list in document order.
            /// </summary>
            [XmlElement(ElementName = "Check")]
            public List<Check> Check { get; set; }
        }

        [XmlRoot(ElementName = "Feature")]
        public class Feature
        {

            [XmlElement(ElementName = "Checks")]
            public Checks Checks { get; set; }

            [XmlAttribute(AttributeName = "Name")]
            public string Name { get; set; }

            [XmlAttribute(AttributeName = "Enabled")]
            public string Enabled { get; set; }
        }

        [XmlRoot(ElementName = "Features")]
        public class Features
        {

            [XmlElement(ElementName = "Feature")]
            public List<Feature> Feature { get; set; }
        }



        /// <summary>
        /// Combines an attribute with the element's own text: for &lt;DelayEmailSend
        /// defaultDelayValueInMinutes="5"&gt;on&lt;/DelayEmailSend&gt;, DefaultDelayValueInMinutes
        /// is "5" and Text is "on", both kept as strings.
        /// </summary>
        [XmlRoot(ElementName = "DelayEmailSend")]
        public class DelayEmailSend
        {

            [XmlAttribute(AttributeName = "defaultDelayValueInMinutes")]
            public string DefaultDelayValueInMinutes { get; set; }

            [XmlText]
            public string Text { get; set; }
        }

        /// <summary>
        /// Top element of the model; Name and Default come from attributes, and CheckMeetings is
        /// read as raw text like the other flags.
        /// </summary>
        [XmlRoot(ElementName = "Client")]
        public class Client
        {

            [XmlElement(ElementName = "Features")]
            public Features Features { get; set; }

            [XmlElement(ElementName = "CheckMeetings")]
            public string CheckMeetings { get; set; }

            [XmlElement(ElementName = "DelayEmailSend")]
            public DelayEmailSend DelayEmailSend { get; set; }

            [XmlAttribute(AttributeName = "Name")]
            public string Name { get; set; }

            [XmlAttribute(AttributeName = "Default")]
            public string Default { get; set; }
        }
    }




}
