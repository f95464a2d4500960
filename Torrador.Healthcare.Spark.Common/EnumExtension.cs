/*
 * Turns an enum value into display text: the text of the DescriptionAttribute on its field when
 * there is one, otherwise the value's name.
 */
namespace Torrador.Healthcare.Spark.Common
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public static class EnumExtension
    {
        /// <summary>
        /// Method to get description from an description attribute.
        /// </summary>
        /// <param name="enumValue">string</param>
        /// <returns>Description as string</returns>
        public static string GetDescription(this Enum enumValue)
        {
            // An undefined number such as (LocationState)9 has no field of that name, so ToString
            // gives "9" and that is returned.
            FieldInfo field = enumValue.GetType().GetField(enumValue.ToString());
            if (field == null)
            {
                return enumValue.ToString();
            }

            DescriptionAttribute[] decriptionAttribute = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (decriptionAttribute != null && decriptionAttribute.Length > 0)
            {
                return decriptionAttribute[0].Description;
            }

            return enumValue.ToString();
        }
    }
}
