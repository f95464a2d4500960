/*
 * Maps each supported language to a fixed numeric code, and through a DescriptionAttribute to a
 * lowercase language-region culture tag such as "en-us".
 */
using System.ComponentModel;
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Numbering starts at 1, so default(LanguageList), which is 0, matches no member. The
    /// Description text carries the culture tag, so renaming a member keeps its tag, while editing
    /// an attribute changes the tag that is read back.
    /// </summary>
    public enum LanguageList
    {
        [Description("en-us")]
        English = 1,
        [Description("zh-cn")]
        ChineseSimplified = 2,
        [Description("zh-tw")]
        ChineseTraditional = 3,
        [Description("cs-cz")]
        Czech = 4,
        [Description("da-dk")]
        Danish = 5,
        [Description("nl-nl")]
        Dutch = 6,
        [Description("fi-fi")]
        Finnish = 7,
        [Description("fr-fr")]
        French = 8,
        [Description("de-de")]
        German = 9,
        [Description("el-gr")]
        Greek = 10,
        [Description("hu-hu")]
        Hungarian = 11,
        [Description("id-id")]
        Indonesian = 12,
        [Description("it-it")]
        Italian = 13,
        [Description("ja-jp")]
        Japanese = 14,
        [Description("ko-kr")]
        Korean = 15,
        /// <summary>
        /// This member's tag is es-us, the United States region, not a Latin American country code.
        /// </summary>
        [Description("es-us")]
        LatinAmericanSpanish = 16,
        [Description("nb-no")]
        Norwegian = 17,
        [Description("pl-pl")]
        Polish = 18,
        [Description("pt-br")]
        PortugueseBrazilian = 19,
        [Description("ro-ro")]
        Romanian = 20,
        [Description("ru-ru")]
        Russian = 21,
        [Description("sv-se")]
        Swedish = 22,
        [Description("tr-tr")]
        Turkish = 23,
        [Description("th-th")]
        Thai = 24
    }
}
