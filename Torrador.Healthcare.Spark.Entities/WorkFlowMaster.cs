/*
 * Holds one workflow keyed by a GUID: its requestor, consumer source and device model, optional
 * organization and user, authentication flag, and created and last-used dates.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class WorkFlowMaster
    {
        public System.Guid WorkFlowId { get; set; }
        public string RequestorIdentifier { get; set; }
        public string ConsumerSource { get; set; }
        public string DeviceModelNumber { get; set; }
        /// <summary>
        /// OrganizationId and UserId are nullable, so a workflow can have neither.
        /// </summary>
        public Nullable<int> OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public Nullable<int> UserId { get; set; }
        public bool IsAuthenticated { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public System.DateTime LastUsedDate { get; set; }
    }
}
