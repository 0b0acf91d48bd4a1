/*
 * Input settings for attachment validation: which extensions count as graphics, need encryption,
 * are restricted or are text-searched, file-name format rules, recipient and client-domain checks,
 * ownership and size-threshold checks, and locale and build flags. With no constructor, every list
 * and string is null until a caller fills it.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public partial class AttachmentValidationModel
    {
        public string graphicPaths { get; set; }

        public List<string> encryptionCheckExtensions { get; set; }
        public List<string> graphicExtensions { get; set; }
        public List<string> restrictedExtensions { get; set; }
        public bool checkRestrictions { get; set; }
        public bool forceEncryption { get; set; }
        public bool checkFileFormat { get; set; }
        public string fileFormat { get; set; }
        public string fileNamePseudo { get; set; }
        /// <summary>
        /// A char array, the form string.Split accepts for several separators at once.
        /// </summary>
        public char[] fileNameSeparator { get; set; }
        public string fileNameDateFormat { get; set; }
        public List<string> allrecepientList { get; set; }
        public string clientDomain { get; set; }
        public bool checkRecipientAttachmentDomain { get; set; }
        public bool forceFileNameFormatError { get; set; }
        public bool isTextSearchEnabled { get; set; }
        public List<string> textSearchExtensions { get; set; }
        public bool checkRestrictionsWith4EyeCheck { get; set; }
        public bool forceEncryptionWith4EyeCheck { get; set; }
        public int count { get; set; }
        public bool AttachmentEncryption { get; set; }
        public bool checkForAttachmentsOwner { get; set; }
        public bool ValidateAttachmentsOwnerAsError { get; set; }
        public bool FourEyeCheckEnabledForAttachmentsOwner { get; set; }

        public bool ThresholdSizeCheck { get; set; }

        /// <summary>
        /// The threshold size is kept as a string, so it must be parsed before any numeric
        /// comparison.
        /// </summary>
        public string AttachmentThresholdFileSize { get; set; }
        public string CompanyName { get; set; }
        public bool isAdminBuild { get; set; }
        public string languageCulture { get; set; }
        public bool isWebBrowser { get; set; }
        public bool IsAdvanceSearchError { get; set; }
        /// <summary>
        /// Declared without an access modifier, so it is private and visible only inside this
        /// class.
        /// </summary>
        bool isAdvanceSearchOverallError { get; set; }

    }
}
