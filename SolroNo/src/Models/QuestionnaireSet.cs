/*
 * App model type that adds nothing to the members of QuestionnaireSetDTO.
 */
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class QuestionnaireSet : QuestionnaireSetDTO
    {
    }
}
