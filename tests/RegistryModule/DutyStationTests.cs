/*
 * Checks the duty station tree as built through command strings. A child is listed one level under
 * its parent, a parent id of Guid.Empty is stored as no parent, and a station without a
 * description is refused.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Xunit;

namespace Tests.RegistryModule
{
    public class DutyStationTests
    {
        [Fact]
        public void ChildDutyStationIsListedUnderItsParentOneLevelDeep()
        {
            var parent = (DutyStationDTO)Fixture.Execute("IDutyStationAppService.AddNewDutyStationAsync {\"dutyStationDTO\": {\"Description\": \"Head Office\", \"Code\": \"HQ\"}}");
            var child = (DutyStationDTO)Fixture.Execute("IDutyStationAppService.AddNewDutyStationAsync {\"dutyStationDTO\": {\"Description\": \"Registry Desk\", \"ParentId\": \"" + parent.Id + "\"}}");

            // Both flags are set so that the returned stations carry the Depth values checked
            // below.
            var stations = (List<DutyStationDTO>)Fixture.Execute("IDutyStationAppService.FindDutyStations {\"updateDepth\": true, \"traverseTree\": true}");

            Assert.Contains(stations, s => s.Id == parent.Id && s.Depth == 0);
            Assert.Contains(stations, s => s.Id == child.Id && s.ParentId == parent.Id && s.Depth == 1);
        }

        [Fact]
        public void DutyStationSentWithAnEmptyParentIsListedAsARoot()
        {
            var root = (DutyStationDTO)Fixture.Execute("IDutyStationAppService.AddNewDutyStationAsync {\"dutyStationDTO\": {\"Description\": \"Field Office\", \"ParentId\": \"" + Guid.Empty + "\"}}");

            var stations = (List<DutyStationDTO>)Fixture.Execute("IDutyStationAppService.FindDutyStations {\"updateDepth\": true, \"traverseTree\": true}");

            // ParentId must come back null rather than Guid.Empty, and the station must sit at the
            // root depth of 0.
            Assert.Contains(stations, s => s.Id == root.Id && s.ParentId == null && s.Depth == 0);
        }

        [Fact]
        public void DutyStationWithoutDescriptionIsRefused()
        {
            var exception = Assert.Throws<InvalidOperationException>(() => Fixture.Execute("IDutyStationAppService.AddNewDutyStationAsync {\"dutyStationDTO\": {\"Code\": \"X\"}}"));

            // The test checks only that the message mentions Description, not its full text.
            Assert.Contains("Description", exception.Message);
        }
    }
}
