/*
 * Builds a seeded database, then saves one sample plan's test points three times and its user
 * mapping twice, and reads back what the audit log records. Saves that change nothing must leave
 * no entry. The assertions cover each entry's module and user and the field-level details of two
 * of them.
 */
namespace Data.Tests
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Xunit;

    /// <summary>
    /// The audit log entries a sample plan's saves leave, as the audit log's detail screens read
    /// them.
    /// </summary>
    public class AuditLogTests
    {
        public AuditLogTests()
        {
            // Makes the database from db/ and points DataDirectory at it.
            new DataLayerTests();
        }

        [Fact]
        public void ChangedPlanTestPointsAndUsersLeaveEntriesAndAnUnchangedSaveNone()
        {
            var plan = new SamplePlan();
            var audit = new AuditLog();
            int sink = StoredProcedureTests.AddTestPoint("Sink"), door = StoredProcedureTests.AddTestPoint("Door");
            // The second save repeats the first and should be audited as unchanged; the third adds
            // Door.
            foreach (int[] saved in new[] { new[] { sink }, new[] { sink }, new[] { sink, door } })
            {
                var table = new DataTable();
                table.Columns.Add("TestPointId", typeof(int));
                table.Columns.Add("IsRandom", typeof(bool));
                saved.ToList().ForEach(point => table.Rows.Add(point, false));
                plan.SaveSamplePlanTestPointDetails(1, 1, 1, 2, table);
            }

            // Two identical mapping saves: only the first should leave an entry.
            for (int save = 0; save < 2; save++)
            {
                plan.SaveSamplePlanUserMappingData(new List<TestPlanUserMapping> { new TestPlanUserMapping { OrganizationId = 1, TestPlanId = 1, TestPlanVersion = 1, UserId = 2, CreatedBy = 2 } }, false, false, false, 0);
            }

            var entries = audit.GetAuditLogMaster(1);
            // Three entries are expected: the first points save, the Sink and Door save, and the
            // first mapping save.
            Assert.Equal(new[] { "Plan management", "Plan management", "Plan management" }, entries.Select(entry => entry.ModuleName));
            Assert.All(entries, entry => Assert.Equal("Spark Administrator", entry.FullName));
            // Taking the lowest id plus one assumes the entries got consecutive ids, which selects
            // the Sink and Door save.
            var points = audit.GetAuditLogDetails((int)entries.Min(entry => entry.AuditLogId) + 1);
            // NewValue falls back to OldValue when null, so deleted rows are still named; each
            // test point shows as its name and location, followed by its IsRandom flag.
            Assert.Equal(new[] { "Added Sink~Main Plant", "Added False", "Added Door~Main Plant", "Added False", "Deleted Sink~Main Plant", "Deleted False" }, points.Select(detail => detail.OperationType + " " + (detail.NewValue ?? detail.OldValue)));
            var users = audit.GetAuditLogDetails((int)entries.Max(entry => entry.AuditLogId));
            Assert.Equal("User Name Spark Administrator", users.Single().FieldName + " " + users.Single().NewValue);
        }
    }
}
