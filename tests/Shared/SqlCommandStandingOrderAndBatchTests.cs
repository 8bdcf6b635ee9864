/*
 * Checks standing order lookups, credit batch totals and deletes, and the count of mobile-to-bank
 * requests. The standing order test builds one customer with a loan account, a savings account and
 * three orders. The orders differ by trigger, benefactor, credit type and lock, so each lookup can
 * be shown to pick the right subset. The batch and request tests add rows straight through the
 * fixture under their own batch ids or a unique transaction id, which keeps their totals and
 * counts separate.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditBatchAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditBatchEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditTypeAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankRequestAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// SqlCommandAppService's standing order finds, credit batch totals and deletes, answered by the stored procedures
    /// through the SQL Server stand-in.
    /// </summary>
    public class SqlCommandStandingOrderAndBatchTests
    {
        /// <summary>
        /// Resolved from the fixture on each use.
        /// </summary>
        private static ISqlCommandAppService SqlCommands
        {
            get { return Fixture.Resolve<ISqlCommandAppService>(); }
        }

        /// <summary>
        /// Opens an account at the seeded branch for the customer, with the given product code and
        /// product.
        /// </summary>
        private static CustomerAccountDTO NewAccount(Guid customerId, int productCode, Guid productId)
        {
            return Fixture.Resolve<ICustomerAccountAppService>().AddNewCustomerAccount(new CustomerAccountDTO { CustomerId = customerId, BranchId = Seeded.BranchId, CustomerAccountTypeProductCode = productCode, CustomerAccountTypeTargetProductId = productId }, Fixture.ServiceHeader);
        }

        /// <summary>
        /// Adds a standing order running one year from today, with schedule frequency 12 and 500
        /// per period. It takes the given trigger, optional credit type and lock flag.
        /// </summary>
        private static StandingOrderDTO NewOrder(Guid benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, StandingOrderTrigger trigger, Guid? creditTypeId = null, bool isLocked = false)
        {
            return Fixture.Resolve<IStandingOrderAppService>().AddNewStandingOrder(new StandingOrderDTO { BenefactorCustomerAccountId = benefactorCustomerAccountId, BeneficiaryCustomerAccountId = beneficiaryCustomerAccountId, CreditTypeId = creditTypeId, Trigger = (int)trigger, DurationStartDate = DateTime.Today, DurationEndDate = DateTime.Today.AddYears(1), ScheduleFrequency = 12, PaymentPerPeriod = 500m, IsLocked = isLocked }, Fixture.ServiceHeader);
        }

        [Fact]
        public void StandingOrdersAreFoundByTheirBeneficiaryAccountsCustomerEmployerAndProduct()
        {
            var employer = Fixture.Add(new Employer { Description = "Kenya Railways" });
            // A unique Reference3 means the lookup by it sees only this customer's orders.
            var reference3 = "RW-" + Guid.NewGuid().ToString("N");
            // The customer belongs to the new employer, so the employer lookups reach its orders.
            var customer = CustomerFactory.CreateCustomer(Seeded.BranchId, employer.Id, null, null, null, null, null, null, null, null, null, null, new Individual(0, 0, 0, "Wanjiru", "Kamau", null, 0, 0, null, null, 0, 0, null, 0, null, 0, null, 0), null, new Address(null, null, null, null, null, null, null, "0711000000"), null, null, null);
            customer.Reference3 = reference3;
            Fixture.Add(customer);
            var loan = NewAccount(customer.Id, (int)ProductCode.Loan, Seeded.LoanProductId);
            var savings = NewAccount(customer.Id, (int)ProductCode.Savings, Seeded.SavingsProductId);
            var creditType = Fixture.Add(new CreditType { Description = "Payroll" });
            // The repayment and saving orders link the same two accounts and differ by trigger,
            // credit type and lock. The deposit order goes into savings from the seeded account.
            var repayment = NewOrder(savings.Id, loan.Id, StandingOrderTrigger.Immediate, creditType.Id);
            var saving = NewOrder(savings.Id, loan.Id, StandingOrderTrigger.SaveForADeclaredPeriod, null, true);
            var deposit = NewOrder(Seeded.CustomerAccountId, savings.Id, StandingOrderTrigger.Immediate);
            const int immediate = (int)StandingOrderTrigger.Immediate;

            // Matches benefactor, beneficiary and trigger, so the locked SaveForADeclaredPeriod
            // order on the same accounts is passed over.
            var found = SqlCommands.FindStandingOrder(savings.Id, loan.Id, immediate, Fixture.ServiceHeader);
            Assert.Equal(new object[] { repayment.Id, creditType.Id, 500m }, new object[] { found.Id, found.CreditTypeId, found.PaymentPerPeriod });
            // The loan product filter keeps the repayment order and leaves out the deposit order,
            // whose beneficiary is a savings account.
            Assert.Equal(repayment.Id, SqlCommands.FindStandingOrdersByCustomerAndProductAndTrigger(customer.Id, Seeded.LoanProductId, immediate, Fixture.ServiceHeader).Single().Id);
            // Finds both orders whose beneficiary account belongs to the customer, in this order,
            // even though the deposit order's benefactor is another customer's account.
            Assert.Equal(new[] { repayment.Id, deposit.Id }, SqlCommands.FindStandingOrdersByCustomerRerence3AndTrigger(reference3, immediate, Fixture.ServiceHeader).Select(order => order.Id));
            // The saving order is found by employer and its trigger, and its lock flag is kept.
            Assert.True(SqlCommands.FindStandingOrdersByEmployerAndTrigger(employer.Id, (int)StandingOrderTrigger.SaveForADeclaredPeriod, Fixture.ServiceHeader).Single(order => order.Id == saving.Id).IsLocked);
            Assert.Equal(repayment.Id, SqlCommands.FindPaginatedStandingOrdersByEmployerAndProductAndTrigger(employer.Id, Seeded.LoanProductId, immediate, 1, 10, Fixture.ServiceHeader).Single().Id);
            // Page 2 of size 10 is empty when one order matches.
            Assert.Empty(SqlCommands.FindPaginatedStandingOrdersByEmployerAndProductAndTrigger(employer.Id, Seeded.LoanProductId, immediate, 2, 10, Fixture.ServiceHeader));
            Assert.Equal(repayment.Id, SqlCommands.FindPaginatedStandingOrdersByCreditTypeAndProductAndTrigger(creditType.Id, Seeded.LoanProductId, immediate, 1, 10, Fixture.ServiceHeader).Single().Id);
            // Uses Contains rather than Single, because the product filter is not limited to this
            // customer.
            Assert.Contains(SqlCommands.FindPaginatedStandingOrdersByProductAndTriggerAsync(Seeded.SavingsProductId, immediate, 1, 1000, Fixture.ServiceHeader).Result, order => order.Id == deposit.Id);
        }

        [Fact]
        public void CreditBatchTotalIsThePrincipalAndInterestOfItsEntries()
        {
            var creditBatch = Fixture.Add(new CreditBatch { BranchId = Seeded.BranchId, Reference = "December payroll", Month = 12 });
            // The total is 1000 + 50.25 + 300 = 1350.25; the second entry leaves Interest at its
            // default.
            Fixture.Add(new CreditBatchEntry { CreditBatchId = creditBatch.Id, CustomerAccountId = Seeded.CustomerAccountId, Principal = 1000m, Interest = 50.25m });
            Fixture.Add(new CreditBatchEntry { CreditBatchId = creditBatch.Id, CustomerAccountId = Seeded.CustomerAccountId, Principal = 300m });

            Assert.Equal(1350.25m, SqlCommands.FindCreditBatchEntriesTotal(creditBatch.Id, Fixture.ServiceHeader));
        }

        [Fact]
        public void DeletingACreditBatchsEntriesLeavesOtherBatchesAlone()
        {
            var creditBatch = Fixture.Add(new CreditBatch { BranchId = Seeded.BranchId, Month = 11 });
            var otherBatch = Fixture.Add(new CreditBatch { BranchId = Seeded.BranchId, Month = 11 });
            Fixture.Add(new CreditBatchEntry { CreditBatchId = creditBatch.Id, CustomerAccountId = Seeded.CustomerAccountId, Principal = 700m });
            Fixture.Add(new CreditBatchEntry { CreditBatchId = otherBatch.Id, CustomerAccountId = Seeded.CustomerAccountId, Principal = 200m });

            // Deletes only the entries of the given batch.
            SqlCommands.DeleteCreditBatchEntries(creditBatch.Id, Fixture.ServiceHeader);

            // A batch with no entries totals 0.
            Assert.Equal(0m, SqlCommands.FindCreditBatchEntriesTotal(creditBatch.Id, Fixture.ServiceHeader));
            Assert.Equal(200m, SqlCommands.FindCreditBatchEntriesTotal(otherBatch.Id, Fixture.ServiceHeader));
        }

        [Fact]
        public void MobileToBankRequestsAreCountedByTheirTransactionId()
        {
            // A unique TransID means exactly one request matches.
            var transID = "QK" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Fixture.Add(new MobileToBankRequest { TransID = transID, TransAmount = 100m });

            Assert.Equal(1, SqlCommands.CountMobileToBankRequestsByTransID(transID, Fixture.ServiceHeader));
        }
    }
}
