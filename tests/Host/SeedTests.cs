/*
 * Runs its jobs through Fixture.Command, which serializes an anonymous object to JSON and gives
 * "Service.Method {json}" to the host's command executor. Each property name must match a
 * parameter name of the service method, and a nested object fills that parameter's DTO. Ids of
 * seeded rows come from Seeded, so every test depends on the database being loaded from that seed.
 * Most tests read or change one seeded row and assert values the seed fixes, such as salaries,
 * deposits and depreciation. Some tests change seeded rows, so later runs see those changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AlternateChannelsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.MicroCreditModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Host
{
    /// <summary>
    /// Jobs that a new user runs first, as typed commands on the rows that Seed.sql loads into a new database.
    /// </summary>
    public class SeedTests
    {
        [Fact]
        public void TellerCashRequisitionOfTheSeededTellerIsAuthorizedAndPosted()
        {
            // Only the branch, teller, treasury, description and thousand-denomination value are
            // sent; other DTO fields keep their defaults.
            var requisition = Fixture.Command<TellerCashRequisitionDTO>("ITellerCashRequisitionAppService.AddNewTellerCashRequisition", new { tellerCashRequisitionDTO = new { BranchId = Seeded.BranchId, TellerId = Seeded.TellerId, TreasuryId = Seeded.TreasuryId, PrimaryDescription = "Opening float", DenominationOneThousandValue = 50000 } });

            // Authorization needs only the id, plus the option naming which teller cash action is
            // being authorized.
            Assert.True(Fixture.Command<bool>("ITellerCashRequisitionAppService.AuthorizeTellerCashRequisition", new { tellerCashRequisitionDTO = new { requisition.Id }, tellerCashTransactionAuthOption = (int)TellerCashTransactionAuthOption.AuthorizeTellerCashRequisition }));
            // Posting comes after authorization, and the DTO sent carries the Authorized status.
            Assert.True(Fixture.Command<bool>("ITellerCashRequisitionAppService.PostTellerCashRequisition", new { tellerCashRequisitionDTO = new { requisition.Id, Status = (int)TellerCashTransactionStatus.Authorized } }));
            // When read back, the requisition is Posted.
            Assert.Equal((int)TellerCashTransactionStatus.Posted, Fixture.Command<TellerCashRequisitionDTO>("ITellerCashRequisitionAppService.FindTellerCashRequisition", new { tellerCashRequisitionId = requisition.Id }).Status);
        }

        [Fact]
        public void SeededMemberIsTakenOnAtTheSeededBranchAndTakesTheSeededLeave()
        {
            // The employee is created for the seeded customer at the seeded branch and
            // designation.
            var employee = Fixture.Command<EmployeeDTO>("IEmployeeAppService.AddNewEmployee", new { employeeDTO = new { CustomerId = Seeded.CustomerId, BranchId = Seeded.BranchId, DesignationId = Seeded.DesignationId } });
            // A leave history of 21 deductible days for the seeded leave type is recorded before
            // the application.
            Fixture.Command<EmployeeLeaveHistoryDTO>("ILeaveApplicationAppService.AddNewEmployeeLeaveHistory", new { employeeLeaveHistoryDTO = new { EmployeeId = employee.Id, LeaveTypeId = Seeded.LeaveTypeId, LeaveDays = 21, IsDeductible = true } });

            var application = Fixture.Command<LeaveApplicationDTO>("ILeaveApplicationAppService.AddNewLeaveApplication", new { leaveApplicationDTO = new { EmployeeId = employee.Id, LeaveTypeId = Seeded.LeaveTypeId, LeaveTypeIsDeductible = true, LeaveDays = 5, Reason = "Rest", DurationStartDate = new DateTime(2032, 3, 1) } });

            // The returned DTO carries the description of the seeded leave type.
            Assert.Equal("Annual Leave", application.LeaveTypeDescription);
            // Five days from 1 March 2032 end on 5 March, because the start day counts as the
            // first day.
            Assert.Equal(new DateTime(2032, 3, 5), application.DurationEndDate);
        }

        [Fact]
        public void EquipmentIsRegisteredOnTheSeededAssetType()
        {
            // A PPE item linked to the seeded asset type keeps that link in the returned DTO.
            var item = Fixture.Command<ItemRegisterDTO>("IItemRegisterAppService.AddNewItemRegisterAsync", new { itemRegisterDTO = new { ItemType = ItemTypeEnum.PPE, Code = "PPE-SEED", Description = "Laptop", AssetTypeId = Seeded.AssetTypeId } });

            Assert.Equal(Seeded.AssetTypeId, item.AssetTypeId);
        }

        [Fact]
        public void SeededCardIsFoundWithItsAccountAndMember()
        {
            // The seeded card is looked up by its number under the mobile banking channel type;
            // the result carries the linked account and its customer.
            var card = Fixture.Command<AlternateChannelDTO>("IAlternateChannelAppService.FindAlternateChannelByCardNumberAndCardType", new { cardNumber = Seeded.CardNumber, cardType = (int)AlternateChannelType.MobileBankingChannel });

            Assert.Equal(Seeded.CustomerAccountId, card.CustomerAccountId);
            Assert.Equal(Seeded.CustomerId, card.CustomerAccountCustomerId);
        }

        [Fact]
        public void SeededMicroCreditMemberIsFoundAndTakesHerNextLoanCycle()
        {
            var member = Fixture.Command<MicroCreditGroupMemberDTO>("IMicroCreditGroupAppService.FindMicroCreditGroupMemberByCustomerId", new { customerId = Seeded.CustomerId });

            // The update sends only Id and LoanCycle. Because this changes a seeded row, the
            // stored cycle grows by one on every run.
            Assert.True(Fixture.Command<bool>("IMicroCreditGroupAppService.UpdateMicroCreditGroupMember", new { microCreditGroupMemberDTO = new { member.Id, LoanCycle = member.LoanCycle + 1 } }));
            Assert.Equal(member.LoanCycle + 1, Fixture.Command<MicroCreditGroupMemberDTO>("IMicroCreditGroupAppService.FindMicroCreditGroupMemberByCustomerId", new { customerId = Seeded.CustomerId }).LoanCycle);
        }

        [Fact]
        public void SeededAssetOfLastYearIsDepreciatedForThisYear()
        {
            // Another test's run may have depreciated it for this year already; it is charged once either way.
            Fixture.Command<bool>("IAssetAppService.AddNewAssetDepreciationAsync", new { moduleNavigationItemCode = 0 });

            // After the run, the seeded asset has exactly one depreciation record, with expenses
            // of 18000.
            Assert.Equal(18000m, Fixture.Command<List<AssetDepreciationDTO>>("IAssetAppService.FindAssetDepreciationsAsync", new { assetId = Seeded.AssetId }).Single().DepreciationExpenses);
        }

        [Fact]
        public void SeededMemberScoresOnHerSalaryOfTheLastTwoMonths()
        {
            // A one-month loan on the seeded product is created, and its id is passed to the score
            // lookup.
            var mobileLoan = Fixture.Command<MobileLoanDTO>("IMobileLoanAppService.AddNewMobileLoan", new { mobileLoanDTO = new { LoanProductId = Seeded.LoanProductId, Description = "Salary Advance", TermInMonths = 1 } });

            var score = Fixture.Command<CreditScoreWrapper>("IMobileLoanAppService.FindCreditScore", new { customerId = Seeded.CustomerId, mobileLoanId = mobileLoan.Id });

            // The score reports an average net salary of 50000, and its remarks name two
            // consecutive months.
            Assert.Equal(50000m, score.AverageNetSalary);
            Assert.Contains("over 2 consecutive month(s)", score.Remarks);
        }

        [Fact]
        public void SeededFixedDepositIsPayable()
        {
            // Fixed deposits payable to the seeded customer total 100000.
            Assert.Equal(100000m, Fixture.Command<decimal>("ISqlCommandAppService.ComputeFixedDepositsPayable", new { customerId = Seeded.CustomerId }));
        }

        [Fact]
        public void RowsOfTheSeededMemberThatTheLoanJobsReadAreFound()
        {
            // Each call reads or updates a seeded row that the loan jobs use, and the test stops
            // at the first one that fails.
            Assert.NotNull(Fixture.Command<BrokerRequestDTO>("IBrokerRequestAppService.FindBrokerRequest", new { brokerRequestId = Seeded.BrokerRequestId }));
            var paySlips = Fixture.Command<List<PaySlipDTO>>("IPaySlipAppService.FindLoanAppraisalPaySlipsByCustomerId", new { customerId = Seeded.CustomerId, loanProductId = Seeded.LoanProductId });
            // Only closed salary periods are kept, ordered by creation, which gives net pays of
            // 48000 and then 50000.
            Assert.Equal(new[] { 48000m, 50000m }, paySlips.Where(x => x.SalaryPeriodStatus == SalaryPeriodStatus.Closed).OrderBy(x => x.CreatedDate).Select(x => x.NetPay));
            Assert.Contains(Fixture.Command<List<IncomeAdjustmentDTO>>("IIncomeAdjustmentAppService.FindIncomeAdjustments", new { }), x => x.Description == "Monthly Charge");
            // The seeded media content is 67 bytes long.
            Assert.Equal(67, Fixture.Command<MediaDTO>("IMediaAppService.GetMedia", new { mediaId = Seeded.MediaId }).Content.Length);
            // Locking the seeded document's collateral returns true, and this changes the seeded
            // row.
            Assert.True(Fixture.Command<bool>("ICustomerDocumentAppService.UpdateCollateralStatus", new { customerDocumentId = Seeded.CustomerDocumentId, collateralStatus = (int)CollateralStatus.Locked }));
            // The conditional lending check for the seeded customer and product returns true.
            Assert.True(Fixture.Command<bool>("IConditionalLendingAppService.FetchCustomerConditionalLendingStatusAsync", new { customerId = Seeded.CustomerId, loanProductId = Seeded.LoanProductId }));
        }
    }
}
