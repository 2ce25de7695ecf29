/*
 * Holds two internal string constants, one named FodyVersion and one named PropertyChanged.
 */
namespace SolroNo_Fody {
    internal class ProcessedByFody {
        /// <summary>
        /// Being const, these values are copied into any code that references them when it
        /// compiles.
        /// </summary>
        internal const string FodyVersion = "6.1.1.0";
        internal const string PropertyChanged = "3.2.8.0";
    }
}
