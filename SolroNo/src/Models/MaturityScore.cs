/*
 * Adds nothing to the score data; Favorite.Score holds a list of these.
 */
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class MaturityScore: MaturityScoreDTO
    {
    }
}
