/*
 * Drives the data migration pages end to end over HTTP against the shared site fixture. It builds
 * small .xlsx workbooks in memory and posts them through the upload form, then walks through the
 * time zone, mapping and result pages. It checks both the returned pages and the rows left in the
 * database. Each test runs its body inside PageForms.WithWizardDone, using a client from
 * PageForms.LogOn. Upload fetches the import page before posting, and Workbook supplies the file
 * bytes without touching the site.
 */
namespace Web.Tests
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net.Http;
    using System.Security;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Test point and result workbooks imported through the pages of Masters/DataMigration (upload,
    /// country and time zone, column mapping), read by the OLE DB stand-in.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class DataMigrationJobTests
    {
        /// <summary>
        /// Shared fixture injected by xUnit for the collection, so every test here talks to the
        /// same running site and database; names stamped with DateTime ticks keep one run's rows
        /// apart from another's.
        /// </summary>
        private readonly WebSiteFixture site;

        public DataMigrationJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public Task WorkbooksOfANewPlantAreMappedByTheirHeadingsAndImported()
        {
            // Headings as the NG3 defaults name the columns, so the mapping page picks them.
            var plant = "Plant " + DateTime.UtcNow.Ticks;
            // The first row holds the headings and each later row lines up with them cell for cell
            // once split at '|'; the plant name is unique per run so the final queries match only
            // these rows.
            var points = Workbook("Test point name|Primary level 1|Facility level 2|Test type|Pass value|Fail value|Sample plan name|Sample order", "Sink|" + plant + "|Kitchen|UXL100|150|300|Morning|1", "Slicer|" + plant + "|Kitchen|UXL100|150|300|Morning|2");
            // The headings come in a different order from the point workbook, so the mapping has
            // to follow heading text, not position. Sink's 120 lies below its pass value 150 and
            // Slicer's 420 above its fail value 300, which the last assertion expects stored as
            // results 1 and 3.
            var results = Workbook("Test point name|Sample plan name|Pass value|Fail value|Test type|Primary level 1|Facility level 2|Result value|Result date and time|Result comments", "Sink|Morning|150|300|UXL100|" + plant + "|Kitchen|120|2024-05-02 09:15|", "Slicer|Morning|150|300|UXL100|" + plant + "|Kitchen|420|2024-05-02 09:20|Re-cleaned");
            return PageForms.WithWizardDone(this.site, async () =>
            {
                using (var client = await PageForms.LogOn(this.site))
                {
                    // The assertion reads the Location header of the upload's own response, so the
                    // redirect to the time zone page is checked as returned, not followed.
                    var upload = await Upload(client, "chkIsNewPlantImport", "testPointFile", points, "testResultFile", results);
                    Assert.EndsWith("/TimeZoneMapping", upload.Headers.Location.OriginalString);
                    // The time zone page is fetched first and its HTML handed to PageForms.Post
                    // with the form action and the country, state, city and zone fields.
                    await PageForms.Post(client, await client.GetStringAsync("/Masters/DataMigration/TimeZoneMapping"), "SetCountryTimeZoneToTestResult",
                        "CountryName=United States", "countryId=11", "StateName=Ohio", "CityName=Columbus", "TimezoneName=(UTC-05:00) Eastern Time (US & Canada)");
                    var mapping = await client.GetStringAsync("/Masters/DataMigration/Mapping");
                    // The date column is already selected on the mapping page because its heading
                    // matched, so the mapping can be posted without changing any choice.
                    Assert.Contains("<option value=\"Result date and time\" selected=\"selected\">", mapping);
                    // A successful mapping post answers with a relative link to the result step,
                    // which is then loaded to confirm completion.
                    Assert.Contains("./result", await PageForms.Post(client, mapping, "UploadMapping"));
                    Assert.Contains("Data Migration Successfully Completed", await client.GetStringAsync("/Masters/DataMigration/Result"));

                    // A new user of the plant exports its test points in a session that has not opened the dashboard.
                    var email = "export." + DateTime.UtcNow.Ticks + "@spark.org";
                    // Row returns the columns of the first row found, so [0] is the new plant's
                    // id, used below to give the export user access to it.
                    var plantId = PageForms.Row(this.site, "SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", plant)[0];
                    await PageForms.Post(client, await client.GetStringAsync("/Masters/User/Add"), "Add", "FirstName=Ex", "LastName=Port", "Email=" + email, "RoleLevel=4", "IsLoginRequired=true", "PlantIds=" + plantId, "PrimaryLocation=" + plantId, "Password=Export@2024");
                    // A separate client gives the new user a session of its own; the log-on takes
                    // two posts, the user name first, then the name with the password.
                    using (var user = this.site.NewClient())
                    {
                        await UserJobTests.Post(user, "/LogOn/LogOnUserNameOrEmail", "UserName", email);
                        await UserJobTests.Post(user, "/LogOn/LogOn", "UserName", email, "Password", "Export@2024");
                        // A fresh folder per run guarantees that Single finds exactly the one test
                        // point file this export wrote.
                        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "export-" + DateTime.UtcNow.Ticks)).FullName;
                        Assert.Contains("\"IsSuccess\":true", await PageForms.Post(user, await user.GetStringAsync("/Masters/DataExport/Index"), "ExportDataBaseFiles", "isTestPointSelected=true", "downloadPath=" + folder));
                        // In the exported test point file the plant and zone names appear as
                        // adjacent comma-separated fields.
                        Assert.Contains("," + plant + ",Kitchen,", File.ReadAllText(Directory.GetFiles(folder, "*TestPoints*").Single()));
                    }
                }

                // The plant, its zone, the two test points and their results, graded by the thresholds.
                var zone = PageForms.Row(this.site, "SELECT z.LocationId FROM LocationMaster z JOIN LocationMaster p ON p.LocationId = z.ParentLocationId WHERE p.LocationName = @p0 AND z.LocationName = 'Kitchen'", plant)[0];
                // group_concat over an ordered subquery joins the names in name order, giving
                // exactly "Sink, Slicer".
                Assert.Equal("Sink, Slicer", PageForms.Row(this.site, "SELECT group_concat(TestPointName, ', ') FROM (SELECT TestPointName FROM TestPointMaster WHERE LocationId = @p0 ORDER BY TestPointName)", zone)[0]);
                // Each result prints as name, grade, value and comment; Sink has no comment, so
                // COALESCE yields an empty string and its part ends in a space before the
                // separator, as in "Sink 1 120.0 , ...".
                Assert.Equal("Sink 1 120.0 , Slicer 3 420.0 Re-cleaned", PageForms.Row(this.site, "SELECT group_concat(TestPointName || ' ' || Result || ' ' || ResultValue || ' ' || COALESCE(CapaComments, ''), ', ') FROM (SELECT * FROM TestPointResult WHERE TestPointLocationId = @p0 ORDER BY TestPointName)", zone)[0]);
            });
        }

        [Fact]
        public Task AFileThatIsNoWorkbookShowsItsError()
        {
            return PageForms.WithWizardDone(this.site, async () =>
            {
                using (var client = await PageForms.LogOn(this.site))
                {
                    // Three bytes are no zip package at all; the upload's error is not returned by
                    // this post but shows up on the mapping page fetched next.
                    await Upload(client, "chkIsNewPlantImport", "testPointFile", new byte[] { 1, 2, 3 });
                    Assert.Contains("class=\"error\">Invalid file signature.", await client.GetStringAsync("/Masters/DataMigration/Mapping"));
                }
            });
        }

        [Fact]
        public Task TheConversionFormPostedWithoutAFileShowsItsError()
        {
            return PageForms.WithWizardDone(this.site, async () =>
            {
                using (var client = await PageForms.LogOn(this.site))
                {
                    // The request is built by hand so the multipart form carries only the
                    // SetCompatibleConvert field and no file at all.
                    var request = new HttpRequestMessage(HttpMethod.Post, "/Masters/DataMigration/UploadExcelFileNg3") { Content = new MultipartFormDataContent { { new StringContent("true"), "SetCompatibleConvert" } } };
                    // The Referrer is set as though the form had been posted from the conversion
                    // tool page.
                    request.Headers.Referrer = new Uri(WebSiteFixture.BaseAddress + "/Masters/DataMigration/AddNG3ConversionTool");
                    Assert.Contains("<p class=\"error\">", await (await client.SendAsync(request)).Content.ReadAsStringAsync());
                }
            });
        }

        // Posts the import page's upload form with the given (field, workbook) pairs and a ticked box.
        private static async Task<HttpResponseMessage> Upload(HttpClient client, string box, params object[] files)
        {
            // The import page is loaded in the same session before the post, as a browser would
            // do.
            await client.GetStringAsync("/Masters/DataMigration/Index");
            // The named check box is sent with the value "true" alongside the files.
            var form = new MultipartFormDataContent { { new StringContent("true"), box } };
            // files alternates field name and workbook bytes, stepping by two; an odd count throws
            // on files[i + 1], and a non-byte-array value fails the cast.
            for (var i = 0; i < files.Length; i += 2)
            {
                // Every file is named after its form field with an .xlsx extension, whatever its
                // content.
                form.Add(new ByteArrayContent((byte[])files[i + 1]), (string)files[i], files[i] + ".xlsx");
            }

            // The response is handed back unread so callers can inspect headers such as Location.
            return await client.PostAsync("/Masters/DataMigration/UploadExcelFile", form);
        }

        // An .xlsx workbook of one sheet, a row per line (cells split at '|'), every cell text.
        private static byte[] Workbook(params string[] lines)
        {
            // The five parts of a one-sheet package: content types, the root relationship to the
            // workbook, the workbook naming the sheet, the workbook's relationship to the sheet,
            // and the sheet itself. Cells are inline strings, so no shared string part is needed,
            // and SecurityElement.Escape turns characters such as & and < into entities.
            var parts = new[]
            {
                Tuple.Create("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>"),
                Tuple.Create("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>"),
                Tuple.Create("xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>"),
                Tuple.Create("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>"),
                Tuple.Create("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>"
                    + string.Concat(lines.Select(line => "<row>" + string.Concat(line.Split('|').Select(cell => "<c t=\"inlineStr\"><is><t>" + SecurityElement.Escape(cell) + "</t></is></c>")) + "</row>")) + "</sheetData></worksheet>"),
            };
            // The archive is disposed before ToArray so the zip's central directory is written;
            // MemoryStream.ToArray still works after the archive has closed the stream.
            using (var file = new MemoryStream())
            {
                using (var zip = new ZipArchive(file, ZipArchiveMode.Create))
                {
                    foreach (var part in parts)
                    {
                        // Disposing the writer flushes and closes each entry before the next is
                        // created, which Create mode requires, since only one entry may be open at
                        // a time.
                        using (var writer = new StreamWriter(zip.CreateEntry(part.Item1).Open()))
                        {
                            writer.Write(part.Item2);
                        }
                    }
                }

                return file.ToArray();
            }
        }
    }
}
