/*
 * A ResultBaseModel subtype that adds no members of its own.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class MultiDomainValidationResultModel : ResultBaseModel
    {
        public MultiDomainValidationResultModel()
        {
        }
    }
}
