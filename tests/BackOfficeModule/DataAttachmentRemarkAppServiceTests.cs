/*
 * Adds a data attachment remark through Fixture.Command and expects it to come back, locked, when
 * the remarks are searched by their text.
 */
using System;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class DataAttachmentRemarkAppServiceTests
    {
        private readonly IDataAttachmentRemarkAppService _service = Fixture.Resolve<IDataAttachmentRemarkAppService>();

        [Fact]
        public void AddedRemarkIsFoundByText()
        {
            // The GUID makes the description unique, so the text search below can match exactly
            // one remark.
            var description = "Signature unclear " + Guid.NewGuid().ToString("N");

            var added = Fixture.Command<DataAttachmentRemarkDTO>("IDataAttachmentRemarkAppService.AddNewDataAttachmentRemark", new { dataAttachmentRemarkDTO = new DataAttachmentRemarkDTO { Description = description, IsLocked = true } });

            var page = _service.FindDataAttachmentRemarks(description, 0, 10, Fixture.ServiceHeader);

            // Single and the index 0 both depend on the unique description matching only this
            // remark.
            Assert.Single(page.PageCollection);
            Assert.Equal(added.Id, page.PageCollection[0].Id);
            Assert.True(page.PageCollection[0].IsLocked);
        }
    }
}
