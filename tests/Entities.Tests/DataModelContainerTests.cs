/*
 * Each test gets a fresh SQLite file built from db/schema.sql and db/seed.sql in its own temporary
 * folder. The tests then write through DataModelContainer and read back in new contexts. They also
 * check the per-field rows ChangeTrack reports for a modified entity, and that the seeded
 * administrator's stored password matches EncryptionHelper output.
 */
namespace Entities.Tests
{
    using System;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Entities;
    using Xunit;

    /// <summary>
    /// DataModelContainer on a SQLite database made from db/, found through the config file's
    /// "DataModelContainer" connection string. The tests of one class run one after another, so
    /// each can point DataDirectory at its own database.
    /// </summary>
    public class DataModelContainerTests
    {
        public DataModelContainerTests()
        {
            // A GUID folder per instance, so every test starts from an unmodified database.
            string folder = Path.Combine(Path.GetTempPath(), "entities-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "spark.db")))
            {
                connection.Open();
                // The schema runs before the seed, whose rows need the tables it creates.
                foreach (string script in new[] { "schema.sql", "seed.sql" })
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", script));
                        command.ExecuteNonQuery();
                    }
                }
            }

            // This is set only after the file is complete, so any context a test opens sees the
            // seeded data.
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
        }

        [Fact]
        public void SavedRowsAreReadBackWithTheirGeneratedKeysAndRelations()
        {
            using (var context = new DataModelContainer())
            {
                var role = context.OrganizationRoleMaster.Single(r => r.OrganizationId == 1 && r.RoleId == 2);
                var user = new UserMaster { LoginName = "tester@spark.local", FirstName = "Test", LastName = "User", Status = 1, DefaultOrganization = 1, CurrentRole = 2, CreatedDate = DateTime.UtcNow, CreatedBy = 2 };
                user.OrganizationRoleMaster.Add(role);
                user.UserPreferences = new UserPreferences { PreferredLocale = "fr-fr", CreatedDate = DateTime.UtcNow, CreatedBy = 2 };
                context.UserMaster.Add(user);
                var parameter = new OrganizationCustomParameterMaster { OrganizationId = 1, OrganizationCategoryId = 8, ParameterId = 1, IsApplicable = true, CreatedDate = DateTime.UtcNow, CreatedBy = 2 };
                parameter.OrganizationCustomParameterVersions.Add(new OrganizationCustomParameterVersions { ParameterVersion = 1, ParameterName = "Soap", Status = 1, IsCurrent = true, CreatedDate = DateTime.UtcNow, CreatedBy = 2 });
                context.OrganizationCustomParameterMaster.Add(parameter);

                // Five rows are written: the user, its role link, its preferences, the parameter
                // and its version.
                Assert.Equal(5, context.SaveChanges());
                // Generated keys are filled back into the entities; 3 follows the seeded users,
                // and 1 shows the parameter table starts empty.
                Assert.Equal(3, user.UserId);
                Assert.Equal(1, parameter.Id);
            }

            // A new context reads from the database rather than from the first context's tracked
            // objects.
            using (var context = new DataModelContainer())
            {
                var user = context.UserMaster.Single(u => u.LoginName == "tester@spark.local");
                Assert.Equal(new short[] { 2 }, user.OrganizationRoleMaster.Select(r => r.RoleId).ToArray());
                Assert.Equal("fr-fr", user.UserPreferences.PreferredLocale);
                Assert.Equal("Soap", context.OrganizationCustomParameterMaster.Single().OrganizationCustomParameterVersions.Single().ParameterName);

                // This checks that an update also persists, read back through a third context.
                user.FirstName = "Changed";
                context.SaveChanges();
            }

            using (var context = new DataModelContainer())
            {
                Assert.Equal("Changed", context.UserMaster.Single(u => u.UserId == 3).FirstName);
            }
        }

        [Fact]
        public void ChangeTrackListsOnlyTheChangedFieldsOfAModifiedEntry()
        {
            using (var context = new DataModelContainer())
            {
                var admin = context.UserMaster.Single(u => u.UserId == 2);
                admin.FirstName = "Chief";
                admin.LastName = "Administrator";

                // LastName is assigned too but is not reported, so it must already equal the
                // seeded value; only values that actually differ are listed.
                var change = Assert.Single(new ChangeTrack<DataModelContainer>(context).GetChanges());
                Assert.Equal("UserMaster", change.TableName);
                Assert.Equal("FirstName", change.FieldName);
                Assert.Equal("Modified", change.OperationType);
                Assert.Equal("Spark", change.OldValue);
                Assert.Equal("Chief", change.NewValue);
                // The primary key is given as column name and value joined by a tilde.
                Assert.Equal("UserId~2", change.PrimaryField);
            }
        }

        [Fact]
        public void SeededAdministratorHoldsTheEncryptedPasswordTheLogOnComparesWith()
        {
            using (var context = new DataModelContainer())
            {
                var admin = context.UserMaster.Single(u => u.LoginName == "admin@spark.local");
                // The comparison holds only because Encrypt returns the same cipher for the same
                // input.
                Assert.Equal(EncryptionHelper.Encrypt("Spark@123"), admin.Password);
                Assert.Equal(1, admin.Status);
            }
        }
    }
}
