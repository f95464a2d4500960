using System;
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Each Description is a culture name such as CultureInfo accepts; LatinAmericanSpanish maps to
    /// "es-US". Numbering starts at 1, so 0 names no language.
    /// </summary>
    public enum Languages
    {
        [Description("en-US")]
        English = 1,
        [Description("ja-JP")]
        Japanese,
        [Description("zh-CN")]
        ChineseSimplified,
        [Description("zh-TW")]
        ChineseTraditional,
        [Description("cs-CZ")]
        Czech,
        [Description("da-DK")]
        Danish,
        [Description("nl-NL")]
        Dutch,
        [Description("fi-FI")]
        Finnish,
        [Description("fr-FR")]
        French,
        [Description("de-DE")]
        German,
        [Description("el-GR")]
        Greek,
        [Description("hu-HU")]
        Hungarian,
        [Description("it-IT")]
        Italian,
        [Description("ko-KR")]
        Korean,
        [Description("nb-NO")]
        Norwegian,
        [Description("pl-PL")]
        Polish,
        [Description("pt-BR")]
        PortugueseBrazilian,
        [Description("ro-RO")]
        Romanian,
        [Description("ru-RU")]
        Russian,
        [Description("es-US")]
        LatinAmericanSpanish,
        [Description("sv-SE")]
        Swedish,
        [Description("tr-TR")]
        Turkish,
        [Description("th-TH")]
        Thai,
        [Description("id-ID")]
        Indonesian
    }

    /// <summary>
    /// These enums start at 1 so the default 0 matches no choice. Members after the first take the
    /// next number, so inserting one shifts all later values.
    /// </summary>
    public enum DBFeatureType
    {
        BasicDB = 1,
        FullDB,
        /// <summary>
        /// The wizard's "install new" choice and the install step's SQL Server Express check name
        /// the same full-database choice.
        /// </summary>
        NewInstance = FullDB,
        SQLExpressDB = FullDB
    }
    public enum DatabaseType
    {
        NewDatabase = 1,
        ExistingDatabase
    }
    public enum SQLAuthentication
    {
        Windows = 1,
        SQL,
        /// <summary>
        /// Other names the callers use for the same two sign-ins.
        /// </summary>
        WindowsAuthentication = Windows,
        Sql = SQL,
        ServerAuthentication = SQL
    }
    public enum LoginMode
    {
        App = 1,
        Company,
        /// <summary>
        /// Application (forms) sign-in with an e-mail address: the wizard stores Lan, the database
        /// set-up reads Standard, the configuration writes Forms.
        /// </summary>
        Standard = App,
        Lan = App,
        Forms = App,
        /// <summary>
        /// Domain (LDAP) sign-in: the wizard stores Server, an earlier install reads back as Both.
        /// </summary>
        Server = Company,
        Both = Company
    }
    public static class EnumExtension
    {

        /// <summary>
        /// Returns the first DescriptionAttribute's text, or the member name if it has none.
        /// Passing a value that is not a single named member, such as 0 here, throws, because no
        /// field has that name.
        /// </summary>
        public static string GetDescription(this Enum enumValue)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return enumValue.ToString();
        }
    }
}
