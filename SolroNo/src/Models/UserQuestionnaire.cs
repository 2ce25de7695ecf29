/*
 * App model type that adds nothing beyond the members of UserQuestionnaireDTO.
 */
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class UserQuestionnaire : UserQuestionnaireDTO
    {
    }
}
