/*
 * Names 24 display languages, numbered 1 to 24 without gaps, each tagged through
 * DescriptionAttribute with a lowercase language-region culture code such as en-us. No member has
 * value 0, so default(LanguagePreference) names no language.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Web.Enums
{
    public enum LanguagePreference
    {
        [DescriptionAttribute("en-us")]
        English = 1,
        [DescriptionAttribute("ja-jp")]
        Japanese = 2,
        [DescriptionAttribute("zh-cn")]
        ChineseSimplified = 3,
        [DescriptionAttribute("zh-tw")]
        ChineseTraditional = 4,
        [DescriptionAttribute("cs-cz")]
        Czech = 5,
        [DescriptionAttribute("da-dk")]
        Danish = 6,
        [DescriptionAttribute("nl-nl")]
        Dutch = 7,
        [DescriptionAttribute("fi-fi")]
        Finnish = 8,
        [DescriptionAttribute("fr-fr")]
        French = 9,
        [DescriptionAttribute("de-de")]
        German = 10,
        [DescriptionAttribute("el-gr")]
        Greek = 11,
        [DescriptionAttribute("hu-hu")]
        Hungarian = 12,
        [DescriptionAttribute("it-it")]
        Italian = 13,
        [DescriptionAttribute("ko-kr")]
        Korean = 14,
        /// <summary>
        /// Norwegian uses nb-no, the Bokmål tag, not a plain no-no code.
        /// </summary>
        [DescriptionAttribute("nb-no")]
        Norwegian = 15,
        [DescriptionAttribute("pl-pl")]
        Polish = 16,
        /// <summary>
        /// Portuguese is tagged with the Brazil region, pt-br, matching the member name.
        /// </summary>
        [DescriptionAttribute("pt-br")]
        PortugueseBrazilian = 17,
        [DescriptionAttribute("ro-ro")]
        Romanian = 18,
        [DescriptionAttribute("ru-ru")]
        Russian = 19,
        /// <summary>
        /// This Spanish variant is tagged es-us, pairing Spanish with the United States region
        /// rather than a Latin American country.
        /// </summary>
        [DescriptionAttribute("es-us")]
        LatinAmericanSpanish = 20,
        [DescriptionAttribute("sv-se")]
        Swedish = 21,
        [DescriptionAttribute("tr-tr")]
        Turkish = 22,
        [DescriptionAttribute("th-th")]
        Thai = 23,
        [DescriptionAttribute("id-id")]
        Indonesian = 24
    }
}
