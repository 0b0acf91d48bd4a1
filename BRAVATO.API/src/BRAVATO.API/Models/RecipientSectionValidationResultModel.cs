/*
 * Another ResultBaseModel subtype with no members beyond those it inherits.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class RecipientSectionValidationResultModel : ResultBaseModel
    {
        public RecipientSectionValidationResultModel()
        {
        }
    }
}
