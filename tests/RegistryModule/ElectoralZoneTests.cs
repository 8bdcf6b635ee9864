/*
 * Checks that an electoral zone added by command string is found by its id with its description. A
 * zone sent without a parent, or with a Guid.Empty parent, must be stored with a null ParentId.
 */
using Application.MainBoundedContext.DTO.RegistryModule;
using Xunit;

namespace Tests.RegistryModule
{
    public class ElectoralZoneTests
    {
        [Fact]
        public void AddedElectoralZoneIsFoundById()
        {
            var added = (ElectoralZoneDTO)Fixture.Execute("IElectoralZoneAppService.AddNewElectoralZoneAsync {\"electoralZoneDTO\": {\"Description\": \"Central Zone\", \"Type\": 1}}");

            var found = (ElectoralZoneDTO)Fixture.Execute("IElectoralZoneAppService.FindElectoralZone {\"electoralZoneId\": \"" + added.Id + "\"}");

            Assert.Equal("Central Zone", found.Description);
            Assert.Null(found.ParentId);
        }

        [Fact]
        public void ElectoralZoneSentWithAnEmptyParentIsStoredAsARoot()
        {
            // The parent id sent here is Guid.Empty written out as a string.
            var added = (ElectoralZoneDTO)Fixture.Execute("IElectoralZoneAppService.AddNewElectoralZoneAsync {\"electoralZoneDTO\": {\"Description\": \"Coast Zone\", \"Type\": 1, \"ParentId\": \"00000000-0000-0000-0000-000000000000\"}}");

            var found = (ElectoralZoneDTO)Fixture.Execute("IElectoralZoneAppService.FindElectoralZone {\"electoralZoneId\": \"" + added.Id + "\"}");

            Assert.Null(found.ParentId);
        }
    }
}
