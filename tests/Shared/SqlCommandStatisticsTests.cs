/*
 * Checks the dashboard, dividend and validation procedures of ISqlCommandAppService over members,
 * accounts, postings, loan cases and morgue patients that each test adds itself. AddMember,
 * AddAccount and Post are the building blocks, and each Post call saves one balanced journal.
 * Figures that other data could also touch are handled in one of two ways. Some are compared as
 * differences against a reading taken first. Others are confined to dates in 1981, a new branch or
 * a new teller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.MorgueModule.Services;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;
using Tests.BackOfficeModule;
using Tests.MorgueModule;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// The statistics, dividends and validations of ISqlCommandAppService, answered by the stored procedures over the
    /// rows that the program's own code writes.
    /// </summary>
    public class SqlCommandStatisticsTests
    {
        private readonly ISqlCommandAppService _service = Fixture.Resolve<ISqlCommandAppService>();

        /// <summary>
        /// Creates and saves an individual member at the seeded branch with the given gender, birth
        /// date and registration date; every other field is empty.
        /// </summary>
        private static Customer AddMember(int gender, DateTime? birthDate, DateTime registrationDate)
        {
            var individual = new Individual(0, gender, 0, "Member", "Test", birthDate, 0, 0, null, null, 0, 0, null, 0, null, 0, null, 0);

            return Fixture.Add(CustomerFactory.CreateCustomer(Seeded.BranchId, null, null, null, null, null, null, null, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, null), registrationDate, null, null));
        }

        /// <summary>
        /// Saves a customer account of the member in the given product at the seeded branch.
        /// </summary>
        private static CustomerAccount AddAccount(Customer customer, ProductCode productCode, Guid productId)
        {
            return Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(customer.Id, Seeded.BranchId, null, (int)productCode, productId, 1, 1, null));
        }

        /// <summary>
        /// Credits the amount to the first G/L account (and customer account) and debits it to the second.
        /// </summary>
        private static void Post(decimal amount, Guid creditChartOfAccountId, Guid debitChartOfAccountId, CustomerAccount creditCustomerAccount, CustomerAccount debitCustomerAccount, string description = "Test", DateTime? valueDate = null)
        {
            // The journal uses the seeded period and branch and is dated today unless a value date
            // is given.
            var journal = JournalFactory.CreateJournal(null, Seeded.PostingPeriodId, Seeded.BranchId, null, amount, description, "Test", "REF", 0, 1, valueDate ?? DateTime.Today, Fixture.ServiceHeader);
            var customerAccountAppService = Fixture.Resolve<ICustomerAccountAppService>();

            // Each side's customer account is reloaded as a DTO, or left null when none is given.
            Fixture.Resolve<IJournalEntryPostingService>().PerformDoubleEntry(journal, creditChartOfAccountId, debitChartOfAccountId,
                creditCustomerAccount == null ? null : customerAccountAppService.FindCustomerAccountDTO(creditCustomerAccount.Id, Fixture.ServiceHeader),
                debitCustomerAccount == null ? null : customerAccountAppService.FindCustomerAccountDTO(debitCustomerAccount.Id, Fixture.ServiceHeader));
            // Each call saves its own journal at once.
            Fixture.Resolve<IJournalEntryPostingService>().BulkSave(Fixture.ServiceHeader, null, new List<Journal> { journal });
        }

        [Fact]
        public async Task DashboardsCountTheMembersPostingsLoansAndAdmissions()
        {
            // A June 1981 window keeps these members apart from those registered elsewhere.
            var start = new DateTime(1981, 6, 1);
            var end = new DateTime(1981, 6, 30);
            // The reading before the members are added lets the totals be compared as differences.
            var before = _service.FindDashboardMembershipStatistics(start, end, Fixture.ServiceHeader);
            AddMember(1, new DateTime(1950, 1, 1), new DateTime(1981, 6, 3));
            AddMember(1, new DateTime(1952, 7, 1), new DateTime(1981, 6, 30));
            AddMember(2, new DateTime(1970, 5, 5), new DateTime(1981, 6, 15));
            // Registered on July 1, after the window. The 3 new members are therefore the June 3,
            // 15 and 30 ones, with the end date counted.
            AddMember(2, null, new DateTime(1981, 7, 1));

            var statistics = _service.FindDashboardMembershipStatistics(start, end, Fixture.ServiceHeader);
            Assert.Equal(3, statistics.NewMembers);
            Assert.Equal(3, statistics.TotalMembers - before.TotalMembers);
            // Among the three June members, two have gender 1 and one has gender 2.
            Assert.Equal(new[] { "1:2", "2:1" }, _service.FindMembershipByGender(start, end, Fixture.ServiceHeader).Select(x => x.Label + ":" + x.Value));
            // The 1970 birth is under 18 in 1981, and both 1950s births fall in 28-37. Only ranges
            // that have members are listed.
            Assert.Equal(new[] { "Under 18:1", "28-37:2" }, _service.FindMembershipByAgeRange(start, end, Fixture.ServiceHeader).Select(x => x.Label + ":" + x.Value));
            // Widening the range to July adds the fourth member as its own month.
            Assert.Equal(new[] { "1981-06:3", "1981-07:1" }, _service.FindMembershipGrowthRate(start, end.AddMonths(1), Fixture.ServiceHeader).Select(x => x.Label + ":" + x.Value));

            // A new teller with its own cash G/L account, so its figures hold only these postings.
            var teller = Fixture.Add(new Teller { Type = 1, Code = 2, Description = "Teller 2", ChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Teller 2 cash").Id });
            // Crediting 2010 and debiting the teller's account counts as a teller deposit; the
            // reverse counts as a withdrawal.
            Post(1000m, Seeded.Id(2010), teller.ChartOfAccountId.Value, null, null);
            Post(250m, Seeded.Id(2010), teller.ChartOfAccountId.Value, null, null);
            Post(300m, teller.ChartOfAccountId.Value, Seeded.Id(2010), null, null);
            // Dated yesterday, so today's figures leave it out but the progressions below include
            // it.
            Post(40m, teller.ChartOfAccountId.Value, Seeded.Id(2010), null, null, "Yesterday", DateTime.Today.AddDays(-1));

            var tellerStatistics = _service.FindTellerDashboardStatistics(DateTime.Today, DateTime.Today, teller.Id, Fixture.ServiceHeader);
            // Deposits are 1000 + 250 = 1250 in two postings; withdrawals today are 300 in one.
            Assert.Equal(new object[] { 1250m, 2, 300m, 1 }, new object[] { tellerStatistics.Deposits, tellerStatistics.DepositsCount, tellerStatistics.Withdrawals, tellerStatistics.WithdrawalsCount });
            Assert.Equal(new[] { DateTime.Today + ":1250:2" }, _service.FindTellerDepositsProgression(DateTime.Today.AddDays(-1), DateTime.Today, teller.Id, Fixture.ServiceHeader).Select(x => x.Date + ":" + x.Amount.ToString("0") + ":" + x.Count));
            // Ordered by date: yesterday's 40 comes before today's 300.
            Assert.Equal(new[] { 40m, 300m }, _service.FindTellerWithdrawalsProgression(DateTime.Today.AddDays(-1), DateTime.Today, teller.Id, Fixture.ServiceHeader).Select(x => x.Amount));

            // A new branch confines the loan cases to this test.
            var branch = Seed.Branch("Credit dashboard");
            var loanProduct = BackOfficeTestData.AddLoanProduct("Dashboard loan");
            var loanProductDTO = Fixture.Resolve<ILoanProductAppService>().FindLoanProduct(loanProduct.Id, Fixture.ServiceHeader);
            var borrower = BackOfficeTestData.AddCustomer("Moses", "Ouma");
            Fixture.Resolve<ILoanCaseAppService>().AddNewLoanCase(new LoanGuarantorDTO { CustomerId = borrower.Id, CustomerBranchId = branch.Id }, loanProductDTO, 6, 9000m, "Dashboard", "Loan#1", Fixture.ServiceHeader);
            Fixture.Resolve<ILoanCaseAppService>().AddNewLoanCase(new LoanGuarantorDTO { CustomerId = borrower.Id, CustomerBranchId = branch.Id }, loanProductDTO, 6, 1500m, "Dashboard", "Loan#2", Fixture.ServiceHeader);

            var credit = _service.FindCreditDashboardStatistics(DateTime.Today, DateTime.Today, branch.Id, Fixture.ServiceHeader);
            // Two applications of 9000 + 1500 = 10500.
            Assert.Equal(new object[] { 2, 10500m }, new object[] { credit.LoanApplications, credit.AmountApplied });
            Assert.Equal("Dashboard loan:2:10500", string.Join(",", _service.FindCreditDashboardLoanProductSummary(DateTime.Today, DateTime.Today, branch.Id, Fixture.ServiceHeader).Select(x => x.LoanProductDescription + ":" + x.LoanApplications + ":" + x.AmountApplied.ToString("0"))));

            // Bed figures are read before the room is added and compared as differences.
            var beds = await _service.FindBedOccupancyStatisticsAsync(Fixture.ServiceHeader);
            var room = await MorgueSetup.AddRoomWithBedsAsync("Statistics");
            var bed = (await Fixture.Resolve<IBedAppService>().FindBedsAsync(room.Id, Fixture.ServiceHeader)).First();
            var patient = MorgueSetup.NewPatient(bed.Id, new Random().Next(10000000, 99999999).ToString());
            // Died on June 14 and registered on June 15; the daily admission summary below goes by
            // the registration date.
            patient.DeathDate = new DateTime(1981, 6, 14);
            patient.RegistrationDate = new DateTime(1981, 6, 15);
            await Fixture.Resolve<IMorguePatientAppService>().AddNewMorguePatientAsync(patient, Fixture.ServiceHeader);

            var occupancy = await _service.FindBedOccupancyStatisticsAsync(Fixture.ServiceHeader);
            // The new room adds two beds: one occupied by the patient and one vacant.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { occupancy.TotalBeds - beds.TotalBeds, occupancy.OccupiedBeds - beds.OccupiedBeds, occupancy.VacantBeds - beds.VacantBeds });
            // The rate is occupied over total beds as a percentage, rounded to two places.
            Assert.Equal(Math.Round(100m * occupancy.OccupiedBeds / occupancy.TotalBeds, 2), occupancy.OccupancyRate);
            Assert.Equal(new[] { new DateTime(1981, 6, 15) + ":1" }, (await _service.FindMorguePatientAdmissionDailySummaryStatisticsAsync(start, end, Fixture.ServiceHeader)).Select(x => x.Date + ":" + x.Admissions));
            // The monthly summary dates each month by its first day, here June 1, 1981.
            Assert.Equal(new[] { start + ":1" }, (await _service.FindMorguePatientAdmissionMonthlySummaryStatisticsAsync(new DateTime(1981, 1, 1), new DateTime(1981, 12, 31), Fixture.ServiceHeader)).Select(x => x.Date + ":" + x.Admissions));
        }

        [Fact]
        public async Task DividendFollowsTheYieldsAndTheBalancesAtThePeriodsEnd()
        {
            // The period runs from eleven months ago up to today.
            var postingPeriod = Fixture.Add(new PostingPeriod { Description = "FY dividends", Duration = new Duration(DateTime.Today.AddMonths(-11), DateTime.Today) });
            var shares = Fixture.Add(new InvestmentProduct { Code = 7, Description = "Shares", ChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Shares").Id, AnnualPercentageYield = 10m });
            var deposits = Fixture.Add(new InvestmentProduct { Code = 8, Description = "Deposits", ChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Deposits").Id, AnnualPercentageYield = 4m });
            var member = AddMember(1, null, DateTime.Today);
            var sharesAccount = AddAccount(member, ProductCode.Investment, shares.Id);
            // 5000 in shares today. The 1000 dated tomorrow falls after the period's end and does
            // not count.
            Post(5000m, shares.ChartOfAccountId, Seeded.Id(1010), sharesAccount, null);
            Post(1000m, shares.ChartOfAccountId, Seeded.Id(1010), sharesAccount, null, "After the period", DateTime.Today.AddDays(1));
            // Dividend = 10% of 5000 + 4% of 2500 = 500 + 100 = 600.
            Post(2500m, deposits.ChartOfAccountId, Seeded.Id(1010), AddAccount(member, ProductCode.Investment, deposits.Id), null);

            // The first run returns at least 1. The second run checks that no second slip is added
            // for the member.
            Assert.True(_service.EndOfYearDividendComputation(postingPeriod.Id, Fixture.ServiceHeader) >= 1);
            _service.EndOfYearDividendComputation(postingPeriod.Id, Fixture.ServiceHeader);

            var slip = Assert.Single(await _service.FindDividendSlipsAsync(member.Id, Fixture.ServiceHeader));
            Assert.Equal(new object[] { postingPeriod.Id, "FY dividends", 600m }, new object[] { slip.PostingPeriodId, slip.PostingPeriodDescription, slip.Amount });
            // A member with no slips gets null, not an empty list.
            Assert.Null(await _service.FindDividendSlipsAsync(AddMember(2, null, DateTime.Today).Id, Fixture.ServiceHeader));

            var superSaver = Fixture.Add(new SavingsProduct { Code = 9, Description = "Super saver", ChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Super saver").Id, InterestPayableChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Super saver interest").Id, AnnualPercentageYield = 6m });
            var superSaverAccount = AddAccount(member, ProductCode.Savings, superSaver.Id);
            // 2000 goes to the product's account and 35 to its interest payable account, both for
            // the super saver account.
            Post(2000m, superSaver.ChartOfAccountId, Seeded.Id(1010), superSaverAccount, null);
            Post(35m, superSaver.InterestPayableChartOfAccountId.Value, Seeded.Id(1010), superSaverAccount, null);

            var payable = _service.FindCustomerSuperSaverPayable(member.Id, superSaver.Id, Fixture.ServiceHeader);
            Assert.Equal(new object[] { superSaverAccount.Id, 2000m, 35m }, new object[] { payable.CustomerAccountId, payable.BookBalance, payable.InterestPayable });
            // Null when the member has no account in the product.
            Assert.Null(_service.FindCustomerSuperSaverPayable(member.Id, Seeded.SavingsProductId, Fixture.ServiceHeader));
        }

        [Fact]
        public void DividendPayableIsTheSeededShareCapitalsYield()
        {
            var member = AddMember(1, null, DateTime.Today);
            // 5000 credited to account 3010 for an account in the seeded investment product gives
            // the 500 payable asserted below.
            Post(5000m, Seeded.Id(3010), Seeded.Id(1010), AddAccount(member, ProductCode.Investment, Seeded.InvestmentProductId), null);

            _service.EndOfYearDividendComputation(Seeded.PostingPeriodId, Fixture.ServiceHeader);

            Assert.Equal(500m, _service.ComputeDividendsPayable(member.Id, Fixture.ServiceHeader));
        }

        [Fact]
        public void ValidationsFindTheGracePeriodAndTheChargesAlreadyLevied()
        {
            var member = AddMember(1, null, DateTime.Today);
            var chartOfAccountId = BackOfficeTestData.AddChartOfAccount("Grace loan").Id;
            // A loan product with a registration grace period of 2, with every G/L account
            // pointing to one new account.
            var graceLoanProduct = Fixture.Add(new LoanProduct { Code = 11, Description = "Grace loan", ChartOfAccountId = chartOfAccountId, InterestReceivableChartOfAccountId = chartOfAccountId, InterestReceivedChartOfAccountId = chartOfAccountId, InterestChargedChartOfAccountId = chartOfAccountId, LoanRegistrationGracePeriod = 2 });
            var graceLoanAccount = AddAccount(member, ProductCode.Loan, graceLoanProduct.Id);
            var loanAccount = AddAccount(member, ProductCode.Loan, BackOfficeTestData.AddLoanProduct("No grace loan").Id);
            var thisMonth = DateTime.Today.Month;

            // The grace loan account gives 1 for the current month and 0 for the previous month,
            // where January wraps to 12.
            Assert.Equal(1, _service.CheckCapitalization(graceLoanAccount.Id, thisMonth, 1, Fixture.ServiceHeader));
            Assert.Equal(0, _service.CheckCapitalization(graceLoanAccount.Id, thisMonth == 1 ? 12 : thisMonth - 1, 1, Fixture.ServiceHeader));
            // The product without a grace period gives 0.
            Assert.Equal(0, _service.CheckCapitalization(loanAccount.Id, thisMonth, 0, Fixture.ServiceHeader));

            // Debits the loan account with a charge whose description names the fee and the month.
            Post(150m, Seeded.Id(4030), Seeded.Id(1010), null, loanAccount, "Ledger fee 2% (March)");

            // The month match ignores case, so "march" finds the March charge.
            Assert.Equal(1, _service.CheckIndefiniteLoanCharges(loanAccount.Id, "march", "Ledger fee 2%", Fixture.ServiceHeader));
            Assert.Equal(0, _service.CheckIndefiniteLoanCharges(loanAccount.Id, "April", "Ledger fee 2%", Fixture.ServiceHeader));
            // The fee text with _ in place of % finds nothing.
            Assert.Equal(0, _service.CheckIndefiniteLoanCharges(loanAccount.Id, "March", "Ledger fee 2_", Fixture.ServiceHeader));
        }
    }
}
