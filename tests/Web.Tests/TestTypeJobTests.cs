namespace Web.Tests
{
    using System;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Test types and cleaning variables through the forms of their pages, checked in the
    /// services' database.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class TestTypeJobTests
    {
        /// <summary>
        /// Columns in the order the tests index them: name, kind, order, unit, id. Only the current
        /// version is joined, and the trailing space lets a WHERE clause be appended.
        /// </summary>
        private const string CurrentTestType = "SELECT v.TestMethodName, m.TestType, m.[Order], v.UnitId, m.TestMethodId FROM OrganizationTestMethodMaster m JOIN OrganizationTestMethodVersions v ON v.OrganizationId = m.OrganizationId AND v.TestMethodId = m.TestMethodId AND v.IsCurrent = 1 ";

        private readonly WebSiteFixture site;

        public TestTypeJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task TestTypeAddedForAPlantIsEditedKeepingItsKindOrderAndUnitAndFilteredByStatus()
        {
            // The ticks make the name new on each run, so the lookups by name below find only this
            // run's type.
            var name = "Chlorine " + DateTime.Now.Ticks;
            await PageForms.WithWizardDone(this.site, () => this.EditAndFilter(name));
        }

        private async Task EditAndFilter(string name)
        {
            using (var client = await PageForms.LogOn(this.site))
            {
                // The add form posts kind 2 for plant 1. An empty Message in the JSON answer means
                // it was saved.
                var added = await PageForms.Post(client, await client.GetStringAsync("/Masters/Variable/AddTestType"), "AddCustomTesttype", "otherTestType.TestMethodName=" + name, "otherTestType.LocationId=1", "otherTestType.TestType=2");
                Assert.Contains("\"Message\":\"\"", added);
                // Looked up by name and plant: type[2] is the order it was given and type[4] its
                // id.
                var type = PageForms.Row(this.site, CurrentTestType + "WHERE v.TestMethodName = @p0 AND m.LocationId = 1", name);

                // Only the name is posted, so the kind, order and unit checked next must come
                // through the edit unchanged.
                var edited = await PageForms.Post(client, await client.GetStringAsync("/Masters/Variable/EditTestType?testMethodId=" + type[4]), "UpdateTestType", "testType[0].TestMethodName=" + name + " free");
                Assert.Contains("\"Message\":\"\"", edited);
                // This is still the current version's row under the same id: kind "2" as added,
                // the order as before, and unit 1.
                Assert.Equal(new[] { name + " free", "2", type[2], "1", type[4] }, PageForms.Row(this.site, CurrentTestType + "WHERE m.TestMethodId = @p0", type[4]));

                var index = await client.GetStringAsync("/Masters/Variable/Index");
                // The filter does not match on the kind posted as 2, since the type is listed
                // under value 1.
                Assert.Contains(name + " free", await PageForms.Post(client, index, "GetOrganizationTestMethods", "testTypeFilterArray=1"));
                // Checking the bare name also rules out the renamed type, whose name begins with
                // it.
                Assert.DoesNotContain(name, await PageForms.Post(client, index, "GetOrganizationTestMethods", "testTypeFilterArray=2"));
                Assert.Contains("RLU", await client.GetStringAsync("/Masters/Variable/DefaultValues"));
            }
        }

        [Fact]
        public Task CleaningVariableRenamedFromItsPageKeepsItsStatusAndPlants()
        {
            // With the wizard past the location step: before it, the page's add also runs the redirect
            // to the wizard's step, whose thread abort Mono's host now and then mishandles (README).
            return PageForms.WithWizardDone(this.site, async () =>
            {
                // The ticks keep the plant and variable names unique per run, so the lookups by
                // name find this run's rows.
                var name = "Wipe " + DateTime.Now.Ticks;
                using (var client = await PageForms.LogOn(this.site))
                {
                    // A plant added on the location page, in a session that has not opened the
                    // dashboard, is offered in the variable's plant list.
                    await PageForms.Post(client, await client.GetStringAsync("/Masters/Location/AddNewLocationDetails"), "AddLocationChildren", "LocationId=0", "LocationName=" + name, "stateName=Ohio", "cityName=Columbus");
                    var plant = PageForms.Row(this.site, "SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", name)[0];
                    Assert.Contains("<option value=\"" + plant + "\"", await client.GetStringAsync("/Masters/Variable/AddTestVariable"));

                    // The variable renamed is not the organization's first (the screen walk opens
                    // version 1 of variable 1).
                    foreach (var added in new[] { name + " dry", name })
                    {
                        // The answers are not read. The " dry" variable is added first, so the one
                        // renamed is the second added.
                        await client.PostAsync("/Masters/Variable/AddTestVariable", new StringContent("{\"variableName\":\"" + added + "\",\"assignedLocation\":[" + plant + "]}", Encoding.UTF8, "application/json"));
                    }

                    // This matches the exact name only, not the " dry" one. [0] is the category
                    // and [1] the parameter.
                    var variable = PageForms.Row(this.site, "SELECT OrganizationCategoryId, ParameterId FROM OrganizationCustomParameterVersions WHERE ParameterName = @p0", name);

                    // Its page posts the plant chosen in its list.
                    var page = await client.GetStringAsync("/Masters/Variable/EditTestVariable?categoryId=" + variable[0] + "&parameterId=" + variable[1] + "&parameterVersion=1");
                    Assert.Contains("<option value=\"" + plant + "\" selected=\"selected\">", page);
                    // Only the name is posted, so the status and plant checked below must survive
                    // the update.
                    Assert.Contains("\"Message\":\"\"", await PageForms.Post(client, page, "UpdateCustomParameter", "parameterDetails.ParameterName=" + name + " damp"));

                    Assert.Equal("1", PageForms.Row(this.site, "SELECT Status FROM OrganizationCustomParameterVersions WHERE ParameterName = @p0 AND IsCurrent = 1", name + " damp")[0]);
                    // There is one mapping, and with a count of 1 its min is that mapping's plant.
                    Assert.Equal(new[] { "1", plant }, PageForms.Row(this.site, "SELECT count(*), min(LocationId) FROM CustomParameterLocationMapping WHERE CategoryId = @p0 AND ParameterId = @p1", variable[0], variable[1]));
                }
            });
        }
    }
}
