/*
 * Holds the state shared by the steps of one sync session: credentials, device version info,
 * result data and sample plans, a workflow ID, the total result-set count, the port name, and
 * flags for clearing the database and for running on Linux.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System.Collections.Generic;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    public interface ISessionType
    {
        /// <summary>
        /// This is the only getter-only member, so each implementation fixes its value; every other
        /// member is settable.
        /// </summary>
        short SessionType { get; }

        string UserName { get; set; }

        string Password { get; set; }

        DevVersionInfo VersionInformation { get; set; }

        ResultData ResultDataList { get; set; }

        string SessionWorkflowID { get; set; }

        int TotalResultSetCount { get; set; }

        List<SamplePlan> SamplePlans { get; set; }

        string CommPortName { get; set; }

        bool isDBClear { get; set; }

        bool IsLinuxOS { get; set; }
    }
}
