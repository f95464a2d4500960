/*
 * Keeps one dashboard preference for a user in an organization: a date selection with optional
 * from and to dates, and a test type selection; the user id here is a string.
 */
using System;

namespace Torrador.Healthcare.Spark.Entities
{
    public partial  class UserDashboardPreferences
    {
        public int OrganizationId { get; set; }
        public int PreferenceId { get; set; }
        public string UserId { get; set; }
        public short DateSelection { get; set; }
        public Nullable<System.DateTime> FromDate { get; set; }
        public Nullable<System.DateTime> ToDate { get; set; }
        public short TestTypeSelection { get; set; }

    }
}
