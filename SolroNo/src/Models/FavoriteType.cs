/*
 * Names three kinds of favorite; an unset value defaults to Case.
 */
namespace SolroNo.Models
{
    public enum FavoriteType
    {
        Case,
        Goal,
        Maturity
    }
}
