/*
 * Gathers shared string constants, each equal to its own field name, so code can refer to one
 * spelling instead of repeating literals.
 */
namespace SolroNo.Constants
{
    public static class CacheKeys
    {
        /// <summary>
        /// As const fields these are copied into callers at build time, so changing one means
        /// rebuilding those callers.
        /// </summary>
        public const string GetCase = "GetCase";
        public const string SavedCases = "SavedCases";
        public const string Questionnaire = "Questionnaire";
        public const string GoalNumber = "GoalNumber";
        public const string QuizResult = "QuizResult";
        public const string UserDetails = "UserDetails";
        public const string GetGoals = "GetGoals";
        public const string GetFavorites = "GetFavorites";
        public const string GetDilemmas = "GetDilemmas";
        public const string GetMaturity = "GetMaturity";
        public const string GetScore = "GetScore";
        public const string DilemmasAnswered = "DilemmasAnswered";
        public const string GuidScore = "GuidScore";
    }
}
