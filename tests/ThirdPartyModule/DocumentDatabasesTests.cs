/*
 * Inserts rows straight into the Case360 and enVision databases with Dapper, then checks what the
 * services read from and write to them. Each row is keyed by a fresh GUID id number, so other rows
 * in the shared tables cannot match the assertions. The row is deleted in finally, so a failing
 * assertion still removes it.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Dapper;
using Infrastructure.Crosscutting.Framework.Configuration;
using Xunit;

namespace Tests.ThirdPartyModule
{
    /// <summary>
    /// Case360's and enVision's own databases, through the SQL Server stand-in (stubs/SqlServer, made by .ci/stubs);
    /// each test adds its rows there and takes them out again.
    /// </summary>
    public class DocumentDatabasesTests
    {
        /// <summary>
        /// The connection string is looked up by name through IConfigurationService. The connection
        /// is left closed, and Dapper opens it for each command.
        /// </summary>
        private static SqlConnection Connection(string name)
        {
            return new SqlConnection(Fixture.Resolve<IConfigurationService>().GetConnectionString(name));
        }

        [Fact]
        public void MemberNumberIsStoredOnTheMemberFileOfTheIdNumber()
        {
            // A hyphen-free GUID gives an id number no other row in the table shares.
            var idNumber = Guid.NewGuid().ToString("N");
            using (var connection = Connection("Case360"))
            {
                connection.Execute("INSERT INTO [dbo].[CF_MEMBERFILE] ([CASEFOLDERID], [DOC_NO], [MW_IDNO]) VALUES (@CaseFolderId, @DocNo, @IdNumber)", new { CaseFolderId = 9001m, DocNo = 1, IdNumber = idNumber });
                try
                {
                    var service = Fixture.Resolve<ICase360AppService>();
                    // The page size of 1000 is expected to reach the inserted row on the first
                    // page.
                    Assert.Contains(service.FindPendingCase360MemberFiles(0, 1000, Fixture.ServiceHeader).PageCollection, file => file.MW_IDNO == idNumber);

                    Assert.True(service.UpdateMemberNumber(idNumber, "M-000123", Fixture.ServiceHeader));
                    // Once a member number is set, the file no longer counts as pending.
                    Assert.DoesNotContain(service.FindPendingCase360MemberFiles(0, 1000, Fixture.ServiceHeader).PageCollection, file => file.MW_IDNO == idNumber);

                    // The member number is read back from the same row, showing that
                    // UpdateMemberNumber wrote it to MW_MEMBERNO.
                    Assert.Equal("M-000123", connection.ExecuteScalar<string>("SELECT [MW_MEMBERNO] FROM [dbo].[CF_MEMBERFILE] WHERE [MW_IDNO] = @IdNumber", new { IdNumber = idNumber }));
                }
                finally
                {
                    // Runs whether or not an assertion failed, so the inserted row never stays in
                    // the database.
                    connection.Execute("DELETE FROM [dbo].[CF_MEMBERFILE] WHERE [MW_IDNO] = @IdNumber", new { IdNumber = idNumber });
                }
            }
        }

        [Fact]
        public void MemberFilesAreListedWithThePreviewLinksOfTheirDocumentTrees()
        {
            var idNumber = Guid.NewGuid().ToString("N");
            using (var connection = Connection("EnVision"))
            {
                connection.Execute("INSERT INTO documents (documenttreeid, documentid, originalfilename, documenttype, idnumber) VALUES (@DocumentTreeId, @DocumentId, @OriginalFileName, @DocumentType, @IdNumber)", new { DocumentTreeId = 4711, DocumentId = 1, OriginalFileName = "front.png", DocumentType = "FrontID", IdNumber = idNumber });
                try
                {
                    var page = Fixture.Resolve<IEnVisionAppService>().FindEnVisionMemberFiles(null, 0, 1000, Fixture.ServiceHeader);
                    // Single fails if the id number matches no file or more than one.
                    var file = page.PageCollection.Single(item => item.IdNumber == idNumber);

                    // ItemsCount equal to the page's count shows every listed file fits in this
                    // one page.
                    Assert.Equal(page.PageCollection.Count, page.ItemsCount);

                    Assert.Equal("front.png", file.OriginalFileName);
                    // Only the start of the link is checked, up to the document tree id 4711 and
                    // the following "&".
                    Assert.StartsWith("http://127.0.0.1:8091/Preview.aspx?docTreeId=4711&", file.EdmsUrl);
                }
                finally
                {
                    connection.Execute("DELETE FROM documents WHERE idnumber = @IdNumber", new { IdNumber = idNumber });
                }
            }
        }
    }
}
