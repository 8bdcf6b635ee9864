/*
 * Passes customers and Case360 member files to BuildEdmsUrl, which sets EdmsUrl on each DTO from
 * the EDMS settings. A customer's OriginIdentifier serves as its document tree id, and a member
 * file's link is built from its ID number.
 */
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Xunit;

namespace Tests.ThirdPartyModule
{
    /// <summary>
    /// Against the EDMS stand-in (stubs/Edms), with enVision as the settings' document system.
    /// </summary>
    public class EdmsProxyTests
    {
        [Fact]
        public void CustomerGetsThePreviewLinkOfItsDocumentTree()
        {
            var customer = new CustomerDTO { OriginIdentifier = "4711" };

            Fixture.Resolve<IEdmsProxyService>().BuildEdmsUrl(Fixture.ServiceHeader, customer);

            // The customer's OriginIdentifier 4711 becomes the docTreeId of the preview link.
            Assert.StartsWith("http://127.0.0.1:8091/Preview.aspx?docTreeId=4711&original=0", customer.EdmsUrl);
            Assert.True(customer.EdmsEnabled);
        }

        [Fact]
        public void DocumentTreeTheServiceRefusesLeavesNoLink()
        {
            var unknown = new CustomerDTO { OriginIdentifier = "0" };
            var notANumber = new CustomerDTO { OriginIdentifier = "A-17" };

            // Several customers can go in one call. An unknown tree id and a non-numeric one each
            // leave that customer without a link.
            Fixture.Resolve<IEdmsProxyService>().BuildEdmsUrl(Fixture.ServiceHeader, unknown, notANumber);

            Assert.Null(unknown.EdmsUrl);
            Assert.Null(notANumber.EdmsUrl);
            Assert.False(unknown.EdmsEnabled);
        }

        [Fact]
        public void Case360MemberFileLinksToItsIdNumberOnTheSettingsHost()
        {
            var file = new Case360MemberFileDTO { MW_IDNO = "12345678" };

            Fixture.Resolve<IEdmsProxyService>().BuildEdmsUrl(Fixture.ServiceHeader, file);

            // The whole link is compared, showing that the ID number goes into the query string
            // unchanged.
            Assert.Equal("http://127.0.0.1:8091/Case360/EnrollmentDocuments.aspx?idNumber=12345678", file.EdmsUrl);
        }
    }
}
