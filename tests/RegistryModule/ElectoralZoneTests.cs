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
    }
}
