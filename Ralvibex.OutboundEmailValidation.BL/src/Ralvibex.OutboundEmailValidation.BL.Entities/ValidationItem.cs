/*
 * Serves as a bindable item for the user interface: each settable property stores its value and
 * raises PropertyChanged with the property's name so a bound view refreshes. The bool flags raise
 * the event on every set, while Visiblity and the string properties raise it only when the value
 * changes. RaisePropertyChanged also passes changes of IsCheckBoxChecked and
 * IsTermsCheckBoxChecked to a second event, OnCheckBoxChecked, so a listener can react to checkbox
 * ticks without filtering every property name. A LogEntity is created along with each item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BravaTo.Searcher;


namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// Data holder class for the UI elements
    /// </summary>
    public class ValidationItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as string.Empty rather than null, so a new item's dotted button stays hidden
        /// until real text is assigned through OriginalText.
        /// </summary>
        private string originalText = string.Empty;


       
       

        private List<SearchResults> searchResult;
        private bool isShowSearchResult;

        /// <summary>
        /// LogEntity is non-null from construction; its auto-property setter raises no
        /// notification, so replacing it later does not refresh bindings.
        /// </summary>
        public ValidationItem()
        {
            this.LogEntity = new LogEntity();
        }

        /// <summary>
        /// Notifies on every set, even when the same list reference is assigned again; adding to or
        /// removing from the list itself raises nothing.
        /// </summary>
        public List<SearchResults> SearchResult
        {
            get { return searchResult; }
            set 
            { 
                searchResult = value;
                this.RaisePropertyChanged("SearchResult");
            }
        }

        public bool IsShowSearchResult
        {
            get { return isShowSearchResult; }
            set { isShowSearchResult = value;
            this.RaisePropertyChanged("IsShowSearchResult");
            }
        }


        
       

        public LogEntity LogEntity { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised in addition to PropertyChanged, only for the two checkbox properties, and only
        /// while PropertyChanged has at least one subscriber.
        /// </summary>
        public event PropertyChangedEventHandler OnCheckBoxChecked;



        private string displayText;
        private string message;
        private bool isCheckBoxEnabled;
        private bool isCheckBoxChecked;
        private string attachmentPath;
        private string emailBody;
        private string emailSubject;
        private bool isSend;
        private bool isFourEyeCheck;
        private bool isMultipleDomainBlockSend;
        private bool isSendSupervisor;
        private string textColor;
        private bool visibility;
        private bool isEmailRecipientEnable;
        private bool isSubjectEnable;
        private bool isBodyEnable;
        private bool isGraphicsEnable;
        private bool isAttachmentEnable;
        private bool isTermsEnable;
        private bool isTermsCheckBoxChecked;
        private bool isViewEnabled;
        private int emailCategory;

        public int EmailCategory
        {
            get { return emailCategory; }
            set
            {
                emailCategory = value;
                RaisePropertyChanged("EmailCategory");
            }
        }

        public bool IsTermsCheckBoxChecked
        {
            get { return isTermsCheckBoxChecked; }
            set { isTermsCheckBoxChecked = value;
            RaisePropertyChanged("IsTermsCheckBoxChecked");
            }
        }
        
        public bool IsViewEnabled
        {
            get { return isViewEnabled; }
            set { isViewEnabled = value;
            RaisePropertyChanged("IsViewEnabled");
            }
        }

        public bool IsTermsEnable
        {
            get{return isTermsEnable;}
            set { isTermsEnable = value;
            RaisePropertyChanged("IsTermsEnable");
            }
        }

        public bool IsAttachmentEnable
        {
            get{return isAttachmentEnable;}
            set
            {
                isAttachmentEnable = value;
                RaisePropertyChanged("IsAttachmentEnable");
     
            }
        }

        public bool IsGraphicsEnable
        {
            get{return isGraphicsEnable;}
            set 
            {
                isGraphicsEnable = value;

                RaisePropertyChanged("IsGraphicsEnable");
            }
        }

        public bool IsBodyEnable
        {
            get{return isBodyEnable;}
            set
            {
                isBodyEnable = value;

                RaisePropertyChanged("IsBodyEnable");
            }
        }

        public bool IsSubjectEnable
        {
            get{return isSubjectEnable;}
            set
            {
                isSubjectEnable = value;

                RaisePropertyChanged("IsSubjectEnable");
            }
        
        }

        /// <summary>
        /// The string passed to RaisePropertyChanged matches the property name as spelled here,
        /// which is what bindings listen for; renaming one without the other stops updates.
        /// </summary>
        public bool IsEmailRecipentEnable
        {
            get{return isEmailRecipientEnable;}
            set
            {
                isEmailRecipientEnable = value;
                
                RaisePropertyChanged("IsEmailRecipentEnable");
            }
        }

        /// <summary>
        /// Unlike the other bool properties, this one checks for a change first, so assigning the
        /// current value raises nothing; the notification uses the spelling Visiblity, which
        /// bindings must match.
        /// </summary>
        public bool Visiblity
        {
            get { return visibility; }
            set
            {
                if (visibility != value)
                {
                    visibility = value;
                    
                    RaisePropertyChanged("Visiblity");
                }
            }
        }

        public bool IsCheckBoxEnabled
        {
            get { return isCheckBoxEnabled; }
            set {
                isCheckBoxEnabled = value;

                RaisePropertyChanged("IsCheckBoxEnabled");
            }
        }

        public bool IsSend
        {
            get { return isSend; }
            set
            {
                isSend = value;

                RaisePropertyChanged("IsSend");
            }
        }

        public bool IsFourEyeCheck
        {
            get { return isFourEyeCheck; }
            set
            {
                isFourEyeCheck = value;

                RaisePropertyChanged("IsFourEyeCheck");
            }
        }
        public bool IsMultipleDomainBlockSend
        {
            get { return isMultipleDomainBlockSend; }
            set
            {
                isMultipleDomainBlockSend = value;

                RaisePropertyChanged("IsMultipleDomainBlockSend");
            }
        }
        public bool IsSendSupervisor
        {
            get { return isSendSupervisor; }
            set
            {
                isSendSupervisor = value;

                RaisePropertyChanged("IsSendSupervisor");
            }
        }
        /// <summary>
        /// Each assignment, even of the same value, raises PropertyChanged and then
        /// OnCheckBoxChecked, in that order.
        /// </summary>
        public bool IsCheckBoxChecked
        {
            get { return isCheckBoxChecked; }
            set {
                isCheckBoxChecked = value;

                RaisePropertyChanged("IsCheckBoxChecked");
            }
        }
        /// <summary>
        /// The string setters compare before assigning, so setting identical text again raises no
        /// event; the comparison is ordinal and case-sensitive.
        /// </summary>
        public string EmailBody
        {
            get { return emailBody; }
            set
            {
                if (emailBody != value)
                {
                    emailBody = value;
                    RaisePropertyChanged("EmailBody");
                }
            }
        }
        public string TextColor
        {
            get { return textColor; }
            set
            {
                if (textColor != value)
                {
                    textColor = value;
                    RaisePropertyChanged("TextColor");
                }
            }
        }
        public string EmailSubject
        {
            get { return emailSubject; }
            set
            {
                if (emailSubject != value)
                {
                    emailSubject = value;
                    RaisePropertyChanged("EmailSubject");
                }
            }
        }

        /// <summary>
        /// Set to true by the OriginalText setter; nothing in this class sets it back to false.
        /// </summary>
        private bool isDottedButtonVisible;

        public bool IsDottedButtonVisible
        {
            get { return isDottedButtonVisible; }
            set
            {
                isDottedButtonVisible = value;
                RaisePropertyChanged("IsDottedButtonVisible");
            }
        }

        
        
        public string Displaytext
        {
            get { return displayText; }
            set
            {
                if (displayText != value)
                {
                    displayText = value;
                    RaisePropertyChanged("Displaytext");
                }
            }
        }

        /// <summary>
        /// On a real change, any new value other than string.Empty, null included, turns
        /// IsDottedButtonVisible on before this property's own notification goes out. Setting it
        /// back to empty leaves the button visible. Example: "" to "abc" raises
        /// IsDottedButtonVisible then OriginalText; "abc" to "" raises only OriginalText.
        /// </summary>
        public string OriginalText
        {
            get { return originalText; }
            set
            {
                if (originalText != value)
                {
                    originalText = value;
                    if (originalText != string.Empty)
                    {
                        IsDottedButtonVisible = true;
                    }
                    RaisePropertyChanged("OriginalText");
                }
            }
        }
        
        public string Message
        {
            get { return message; }
            set
            {
                if (message != value)
                {
                    message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }
        public string AttachmentPath
        {
            get { return attachmentPath; }
            set
            {
                if (attachmentPath != value)
                {
                    attachmentPath = value;
                    RaisePropertyChanged("AttachmentPath");
                }
            }
        }

      

        /// <summary>
        /// Does nothing while no handler is attached to PropertyChanged, so subscribers of
        /// OnCheckBoxChecked alone receive no events. The match uses Contains, and the second
        /// branch is needed because IsTermsCheckBoxChecked does not contain the text
        /// IsCheckBoxChecked.
        /// </summary>
        private void RaisePropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
                if (property.Contains("IsCheckBoxChecked"))
                {
                    if (OnCheckBoxChecked != null)
                    {
                        OnCheckBoxChecked(this, new PropertyChangedEventArgs(property));
                    }
                }
                else if (property.Contains("IsTermsCheckBoxChecked"))
                {
                    if (OnCheckBoxChecked != null)
                    {
                        OnCheckBoxChecked(this, new PropertyChangedEventArgs(property));
                    }
                }
                
            }
            
        }
    }
}
