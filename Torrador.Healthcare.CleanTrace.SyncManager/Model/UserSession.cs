using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using System.Collections.Generic;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// User session type class
    /// </summary>
    /// <seealso cref="Interfaces.ISessionType" />
    public class UserSession : ISessionType
    {
        #region Properties
        /// <summary>
        /// Gets the type of the session.
        /// </summary>
        /// <value>
        /// The type of the session.
        /// </value>
        public short SessionType
        {
            get
            {
                // Returns 1 to mark a user session; DeviceSession returns 2, so this value tells
                // the two ISessionType implementations apart.
                return 1;
            }
        }
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }
        /// <summary>
        /// Gets or sets the logged in user identifier.
        /// </summary>
        /// <value>
        /// The logged in user identifier.
        /// </value>
        public int LoggedInUserId { get; set; }
        /// <summary>
        /// Gets or sets the version information.
        /// </summary>
        /// <value>
        /// The version information.
        /// </value>
        public DevVersionInfo VersionInformation { get; set; }
        /// <summary>
        /// Gets or sets the session workflow identifier.
        /// </summary>
        /// <value>
        /// The session workflow identifier.
        /// </value>
        public string SessionWorkflowID { get; set; }
        /// <summary>
        /// Gets or sets the result data list.
        /// </summary>
        /// <value>
        /// The result data list.
        /// </value>
        public Data.ResultData ResultDataList { get; set; }
        /// <summary>
        /// Gets or sets the total result set count.
        /// </summary>
        /// <value>
        /// The total result set count.
        /// </value>
        public int TotalResultSetCount { get; set; }

        /// <summary>
        /// Gets or sets the sample plans.
        /// </summary>
        /// <value>
        /// The sample plans.
        /// </value>
        public List<SamplePlan> SamplePlans { get; set; }

        /// <summary>
        /// Gets or sets the name of the comm port.
        /// </summary>
        /// <value>
        /// The name of the comm port.
        /// </value>
        public string CommPortName { get; set; }

        /// <summary>
        /// Gets or sets the is database clear.
        /// </summary>
        /// <value>
        /// The is database clear.
        /// </value>
        public bool isDBClear { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is linux os.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is linux os; otherwise, <c>false</c>.
        /// </value>
        public bool IsLinuxOS { get; set; }

        #endregion
        #region Variables
        /// <summary>
        /// The user session
        /// </summary>
        private static UserSession userSession;
        #endregion
        #region Constructor and Methods
        /// <summary>
        /// Prevents a default instance of the <see cref="UserSession"/> class from being created.
        /// </summary>
        private UserSession()
        {
            // A new session always starts with the platform model set to "NG3". DeviceSession
            // starts with the same default.
            VersionInformation = new DevVersionInfo { PlatformModelNo = "NG3" };
            // ResultDataList is never null on a fresh instance, so callers such as DateConverter
            // can read through it without a null check at this level.
            ResultDataList = new Data.ResultData();
        }
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static UserSession GetInstance()
        {
            // The instance is created on first use and reused by every later call until
            // ClearSession runs.
            if (userSession == null)
            {
                userSession = new UserSession();
            }
            return userSession;
        }
        /// <summary>
        /// Clears the application session on logout.
        /// </summary>
        public static void ClearSession()
        {
            // The next GetInstance call builds a new session with the constructor defaults.
            // References that callers already hold still point to the old object and its data.
            userSession = null;
        }
        #endregion
    }
}
