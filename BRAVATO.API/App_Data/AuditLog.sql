-- The audit database (AuditLogBL): one AuditLog row per validated email, its validation results in AuditLogResult.
CREATE TABLE AuditLog (
    ID serial PRIMARY KEY,
    EmailGUID uuid NOT NULL UNIQUE,
    ClientAccountName text,
    AgentEmail text,
    EmailSendStatus boolean,
    ValidationCheck boolean,
    TotalWarnings integer,
    TotalErrors integer,
    AttachmentCounts integer,
    DialogStartTime timestamp,
    DialogEndTime timestamp,
    UserActionsStart timestamp,
    EmailPlatform integer,
    CreatedTime timestamp
);

CREATE TABLE AuditLogResult (
    ID serial PRIMARY KEY,
    EmailGUID uuid NOT NULL REFERENCES AuditLog (EmailGUID),
    isRecipientValid boolean,
    IsAllRecipientWhiteListed boolean,
    FromEmailValidationResult text,
    RecipientEmailValidationResult text,
    ValidateMultipleDomainRecipients text,
    isSubjectValid boolean,
    searchResults_subject text,
    Warnings_subject text,
    Errors_subject text,
    isBodyValid boolean,
    searchResults_Body text,
    Warnings_Body text,
    Errors_Body text,
    isAttachmentValid boolean,
    AttachmentResult text,
    GraphicSectionResult text
);
