/*
 * Checks that refund types receive increasing codes and can be found by code with their settings
 * intact. One type is added through Fixture.Command and one through the service directly.
 */
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class RefundTypeAppServiceTests
    {
        private readonly IRefundTypeAppService _service = Fixture.Resolve<IRefundTypeAppService>();

        [Fact]
        public void AddedTypeIsNumberedAndFoundByItsCode()
        {
            var first = Fixture.Command<RefundTypeDTO>("IRefundTypeAppService.AddNewRefundType", new { refundTypeDTO = new RefundTypeDTO { Description = "Excess check-off", TransactionOwnership = (int)TransactionOwnership.Creditee, RecoverSundryArrearages = true } });
            var second = _service.AddNewRefundType(new RefundTypeDTO { Description = "Dividend error", TransactionOwnership = (int)TransactionOwnership.RefundBatch }, Fixture.ServiceHeader);

            // Only the order of the codes is asserted, because other tests add refund types too
            // and the gap between codes is not fixed.
            Assert.True(second.Code > first.Code);

            var found = _service.FindRefundType(first.Code, Fixture.ServiceHeader);

            Assert.Equal(first.Id, found.Id);
            // The flag set on the first type survives the lookup by code.
            Assert.True(found.RecoverSundryArrearages);
        }
    }
}
