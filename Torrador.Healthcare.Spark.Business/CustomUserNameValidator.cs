/*
 * Checks WCF user name and password credentials against the one service account held in Constants
 * and rejects everything else with a FaultException.
 */
using Torrador.Healthcare.Spark.Common;
using System;
using System.IdentityModel.Selectors;
using System.ServiceModel;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// CustomUserNameValidator
    /// </summary>
    public class CustomUserNameValidator : UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            bool blnValid = true;
            // The user name is lower-cased before comparing, so its case is ignored; the password
            // must match exactly.
            if (String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(password)
                 || userName.ToLower() != Constants.ServiceUserName
                 || password != Constants.ServicePass)
            {
                blnValid = false;
            }

            if (!blnValid)
            {
                throw new FaultException("Invalid Service credentials.");
            }
        }
    }
}
