/*
 * Shared helpers for the service layer. The two workflow methods report a bad id both through a
 * status code passed by reference and through a FaultException; both ask WorkflowManager whether
 * the id is authenticated before doing anything else. GetWorkflowDetail then loads the record,
 * which callers must still check for null. The class also holds a per-character filter for path
 * strings and a language check backed by the cultures that .NET reports.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// CommonHelper class
    /// </summary>
    public class CommonHelper
    {
        /// <summary>
        /// Status codes of a workflow check: NoError when the workflow was found, else
        /// WorkflowIdNotExist (as Common.ErrorStatusCode).
        /// </summary>
        public enum WorkflowError : short
        {
            /// <summary>
            /// The workflow was found.
            /// </summary>
            NoError = 200,

            /// <summary>
            /// The workflow id does not exist.
            /// </summary>
            WorkflowIdNotExist = (short)ErrorStatusCode.WorkflowIdNotExist
        }

        /// <summary>
        /// Checks whether the workflow id exists.
        /// </summary>
        /// <param name="workflowId">The workflow unique identifier.</param>
        /// <param name="statusCode">The status code.</param>
        /// <returns></returns>
        /// <exception cref="System.ServiceModel.FaultException"></exception>
        public static bool CheckWorkflowIdAuthenticated(string workflowId, ref short statusCode)
        {
            // result is never changed, so the method either returns true or throws; a caller never
            // receives false.
            bool result = true;
            bool authenticated = new WorkflowManager().CheckWorkflowIdAuthenticated(workflowId);

            if (!authenticated)
            {
                // 610 reaches the caller through the ref parameter before the fault is thrown, so
                // a catch block higher up can report it.
                statusCode = 610;
                throw new FaultException("Provided workflow id not exist.");
            }
            return result;
        }

        /// <summary>
        /// Gets the existing workflow details using workflow id.
        /// </summary>
        /// <param name="workflowId">The workflow unique identifier.</param>
        /// <param name="statusCode">The status code.</param>
        /// <returns></returns>
        /// <exception cref="System.ServiceModel.FaultException"></exception>
        public static WorkFlowMaster GetWorkflowDetail(string workflowId, ref short statusCode)
        {
            WorkflowManager wfManager = new WorkflowManager();
            bool authenticated = wfManager.CheckWorkflowIdAuthenticated(workflowId);

            if (!authenticated)
            {
                statusCode = 610;
                throw new FaultException("Provided workflow id not exist.");
            }
            // Authentication passed, but the record can still be missing: the value may be null,
            // and ApplicationDataService turns that case into 609.
            var wfDetail = wfManager.GetWorkflowDetail(workflowId);

            return wfDetail;
        }

        /// <summary>
        /// Commons the clean path string.
        /// </summary>
        /// <param name="myValue">My value.</param>
        /// <returns></returns>
        public static char CommonCleanPathString(char myValue)
        {
            // The three loops return the character unchanged when it is an ASCII digit (48–57), an
            // uppercase letter (65–90) or a lowercase letter (97–122).
            for (int i = 48; i < 58; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }

            for (int i = 65; i < 91; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }

            for (int i = 97; i < 123; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }

            // Besides letters and digits, only / \ . - _ % : and space survive. Line breaks, angle
            // brackets, asterisks and every other character become a space: '<' and '\n' give ' ',
            // while 'Q' and ':' come back unchanged.
            switch (myValue)
            {
                case '/':
                    return '/';

                case '\\':
                    return '\\';

                case '.':
                    return '.';

                case '-':
                    return '-';

                case '_':
                    return '_';

                case '%':
                    return '%';

                case ':':
                    return ':';

                case ' ':
                    return ' ';

                case '\n':
                    return ' ';

                case '\r':
                    return ' ';

                case '>':
                    return ' ';

                case '<':
                    return ' ';
                case '*':
                    return ' ';

                default:
                    return ' ';
            }
        }

        public static bool IsValidLanguage(string lang)
        {
            var isValid = false;
            try
            {
                // Searches specific cultures plus those installed on the Windows host; the loop
                // stops at the first match.
                IList<CultureInfo> installedCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);
                foreach (CultureInfo ci in installedCultures)
                {
                    var trs = new List<string> { ci.Name };
                    // A match on the culture name or on its parent's name is enough, ignoring
                    // case, so "EN-us" and "en" both pass through en-US. The Length check keeps an
                    // empty lang from matching a parent whose name is empty.
                    if (trs.FirstOrDefault(stringToCheck => stringToCheck.Equals(lang, StringComparison.OrdinalIgnoreCase) || (lang.Length > 0 && ci.Parent.Name.Equals(lang, StringComparison.OrdinalIgnoreCase))) != null)
                    {
                        isValid = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure during the lookup is reported as this fault rather than as false; a
                // null lang throws at lang.Length and lands here.
                throw new FaultException("Provided Language not exist.");
            }
            return isValid;
        }
    }
}
