namespace Torrador.Healthcare.Spark.Common
{
   using System;

    /// <summary>
    /// Genrate Password of instrument for service
    /// </summary>
    public class PasswordGeneration
    {
        /// <summary>
        /// Gerate Password for 3MTS user based on Date
        /// </summary>
        /// <param name="currentDate">current date</param>
        /// <returns>encrypted string</returns>
        public string Generate3MTSPassword(DateTime currentDate)
        {

            //Current date(dd mm yyyy) is taken for encryption. Working date in encrypted text also gets automatically changed every time when day is changed
            string result = EncryptionHelper.Encrypt(currentDate.ToString("dd MM yyyy"));

           //From encrypted string ,password is generated. Its length is 8 to 12 characters, depending on the day of the month
               int len = (currentDate.Date.Day % 5) + 8;
            // "dd MM yyyy" is 10 characters, which encrypt to 44 Base64 characters, so the text is
            // always cut. Day 5 gives 8 characters and day 9 gives 12.
            if (result.Length > len)
                result = result.Substring(0, len);
            return result;
        }
    }
}
