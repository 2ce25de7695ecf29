/*
 * Four question states; the default value, zero, is Unanswered.
 */
namespace SolroNo.Enums
{
    public enum QuestionState
    {
        Unanswered,
        Current,
        Wrong,
        Correct
    }
}
