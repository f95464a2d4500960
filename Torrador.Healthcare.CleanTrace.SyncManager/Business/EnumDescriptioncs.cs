using System;
using System.ComponentModel;
using System.Reflection;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Give Description for Enums.
    /// </summary>
    public static class EnumDescriptioncs
    {
        /// <summary>
        /// Give Description for Enums.
        /// </summary>
        /// <param name="enumValue">Enum Value</param>
        /// <returns>Return Description string</returns>
        public static string GetDescription(this System.Enum enumValue)
        {
            // GetField returns null for a value that matches no declared member, such as an
            // undefined cast or combined flags, and the next call then throws.
            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])enumValue.GetType().
                GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if ((attributes != null) && (attributes.Length > 0))
            {
                // Return the first if there was a match.
                return attributes[0].Description;
            }
            else
            {
                // Members without a DescriptionAttribute fall back to their enum name.
                return enumValue.ToString();
            }
        }
    }
}
