using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Six BuildErrorModel overloads exist, one per section model type, and each returns the same
    /// type it receives. The overload is chosen from the argument's compile-time type, so the
    /// variable's declared type decides which section error gets added.
    /// </summary>
    public interface IEmailErrorBuilder
    {
        /// <summary>
        /// Die Vorlagenfehlerdarstellung fügt der Validierungskollektion den AttachmentType-Fehler hinzu
        /// </summary>
        /// <param name="errorModel">Validierungskollektion</param>
        /// <returns>Validierungskollektion</returns>
        AttachmentSectionModel BuildErrorModel(AttachmentSectionModel errorModel);

        /// <summary>
        /// Die Vorlagenfehlerdarstellung fügt der Validierungskollektion den BodyType-Fehler hinzu
        /// </summary>
        /// <param name="errorModel">Validierungskollektion</param>
        /// <returns>Validierungskollektion</returns>
        BodySectionModel BuildErrorModel(BodySectionModel errorModel);

        /// <summary>
        /// Die Vorlagenfehlerdarstellung fügt der Validierungskollektion den Absender-Fehler hinzu
        /// </summary>
        /// <param name="errorModel">Validierungskollektion</param>
        /// <returns>Validierungskollektion</returns>
        FromSectionModel BuildErrorModel(FromSectionModel errorModel);

        /// <summary>
        /// Die Vorlagenfehlerdarstellung fügt der Validierungskollektion den Grafik-Fehler hinzu
        /// </summary>
        /// <param name="errorModel">Validierungskollektion</param>
        /// <returns>Validierungskollektion</returns>
        GraphicSectionModel BuildErrorModel(GraphicSectionModel errorModel);

        /// <summary>
        /// Die Vorlagenfehlerdarstellung fügt der Validierungskollektion den Empfänger-Fehler hinzu
        /// </summary>
        /// <param name="errorModel">Validierungskollektion</param>
        /// <returns>Validierungskollektion</returns>
        RecipientSectionModel BuildErrorModel(RecipientSectionModel errorModel);

        /// <summary>
        /// Die Vorlagenfehlerdarstellung fügt der Validierungskollektion den MailSubject-Fehler hinzu
        /// </summary>
        /// <param name="errorModel">Validierungskollektion</param>
        /// <returns>Validierungskollektion</returns>
        SubjectSectionModel BuildErrorModel(SubjectSectionModel errorModel);
    }
}
