/*
 * Maps a numeric language id to a culture name, and uses English for any language it does not
 * list.
 */
using SolroNo.Core.Constants;
using System;
using System.Linq;

namespace SolroNo.Core.Extensions
{
    public static class Converter
    {        
        public static string GetCulture(this int languageId)
        {
            // Value can be the symbol or the name from the enum
            var lang = (LanguageType)Enum.Parse(typeof(LanguageType), languageId.ToString());
            switch (lang)
            {
                case LanguageType.English:
                    return "en-US";
                case LanguageType.Danish:
                    return "da-DK";
                default:
                    return "en-US";
            }

        }        
    }
}
