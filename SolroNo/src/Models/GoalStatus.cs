/*
 * Reuses the goal data shape with no added members and, unlike Goal, no change notification.
 */
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class GoalStatus : GoalsDTO
    {
        #region Property Changed Interfaces

        #endregion
    }
}
