/*
 * Drives front-office application services against the shared test database, one test at a time.
 * Tests save fresh branches and ledger accounts through Fixture.Add, so most lookups keyed on them
 * see only what that test adds; a few lean on Seeded ids instead. Many tests step a document
 * through its life (add, authorize or approve, then pay or post) and assert that a step taken out
 * of order or repeated is refused. After each refusal they read the stored status back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.FrontOfficeModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TreasuryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.FrontOfficeModule
{
    public class FrontOfficeTests
    {
        /// <summary>
        /// Shared by the helpers below to give each new branch and ledger account a code, because
        /// the database outlives a single test.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Saves a branch in its own scope; Next's upper bound is exclusive, so the code falls in 1
        /// to 998, which the reference tests below pad to three digits, e.g. 7 becomes 007.
        /// </summary>
        private static Branch NewBranch()
        {
            return Fixture.Add(new Branch { Code = _random.Next(1, 999), Description = "Branch " + Guid.NewGuid().ToString("N").Substring(0, 6) });
        }

        /// <summary>
        /// Saves a ledger account with a code from 1000 to 9998, Next's upper bound being
        /// exclusive; the name is free text and repeats across tests.
        /// </summary>
        private static ChartOfAccount NewGLAccount(string accountName)
        {
            return Fixture.Add(new ChartOfAccount { AccountCode = _random.Next(1000, 9999), AccountName = accountName });
        }

        /// <summary>
        /// Builds the payment the pay methods take, in the seeded posting period; each call saves
        /// two new ledger accounts, a Cash one credited and a Stationery one debited, so repeated
        /// calls never share accounts.
        /// </summary>
        private static TransactionModel CashPayment(Guid branchId, decimal amount)
        {
            return new TransactionModel { PostingPeriodId = Seeded.PostingPeriodId, BranchId = branchId, TotalValue = amount, PrimaryDescription = "Petty cash", Reference = "PC", CreditChartOfAccountId = NewGLAccount("Cash").Id, DebitChartOfAccountId = NewGLAccount("Stationery").Id };
        }

        /// <summary>
        /// The same DTO is added twice: the first call stores it and returns a positive Code, the
        /// second is refused with the exact message asserted, and the branch lookup for type 1
        /// still returns the first.
        /// </summary>
        [Fact]
        public void SecondExternalAgencyOfATypeOnABranchIsRefused()
        {
            var branch = NewBranch();
            var service = Fixture.Resolve<IExternalAgencyAppService>();
            var agency = new ExternalAgencyDTO { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Agency float").Id, Description = "Bank agent", AgencyType = 1 };

            Assert.True(service.AddNewExternalAgency(agency, Fixture.ServiceHeader).Code > 0);

            var exception = Assert.Throws<InvalidOperationException>(() => service.AddNewExternalAgency(agency, Fixture.ServiceHeader));
            Assert.Equal("Sorry, but an external agency already exists for this branch", exception.Message);
            Assert.Equal(agency.Description, service.FindExternalAgencyByBranchId(branch.Id, 1, Fixture.ServiceHeader).Description);
        }

        /// <summary>
        /// Two agencies of types 1 and 2 sit on one branch without conflict; only moving the second
        /// to type 1 clashes, and the failed update leaves the type-1 lookup on the first.
        /// </summary>
        [Fact]
        public void ExternalAgencyCannotBeUpdatedToATypeItsBranchAlreadyHas()
        {
            var branch = NewBranch();
            var service = Fixture.Resolve<IExternalAgencyAppService>();
            var first = service.AddNewExternalAgency(new ExternalAgencyDTO { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Agency float").Id, Description = "Bank agent", AgencyType = 1 }, Fixture.ServiceHeader);
            var second = service.AddNewExternalAgency(new ExternalAgencyDTO { BranchId = branch.Id, ChartOfAccountId = first.ChartOfAccountId, Description = "Mobile agent", AgencyType = 2 }, Fixture.ServiceHeader);

            // Changed on the returned DTO only; nothing is stored until UpdateExternalAgency runs.
            second.AgencyType = 1;

            var exception = Assert.Throws<InvalidOperationException>(() => service.UpdateExternalAgency(second, Fixture.ServiceHeader));
            Assert.Equal("Sorry, but an external agency already exists for this branch", exception.Message);
            Assert.Equal(first.Id, service.FindExternalAgencyByBranchId(branch.Id, 1, Fixture.ServiceHeader).Id);
        }

        /// <summary>
        /// The identifier is a Guid in N form, 32 hex digits, so the lookup by it should match only
        /// this terminal; adding the same DTO again, same teller included, must throw.
        /// </summary>
        [Fact]
        public void TerminalIsFoundByItsIdentifierAndItsTellerCannotBeLinkedTwice()
        {
            var branch = NewBranch();
            var terminal = new PointOfSaleTerminalDTO { BranchId = branch.Id, TellerId = Guid.NewGuid(), Description = "Till", UniqueIdentifier = Guid.NewGuid().ToString("N") };
            var service = Fixture.Resolve<IPointOfSaleTerminalAppService>();

            var added = service.AddNewPointOfSaleTerminal(terminal, Fixture.ServiceHeader);

            Assert.Equal(added.Id, service.FindPointOfSaleTerminalsByUniqueIdentifier(terminal.UniqueIdentifier, Fixture.ServiceHeader).Single().Id);
            Assert.Throws<InvalidOperationException>(() => service.AddNewPointOfSaleTerminal(terminal, Fixture.ServiceHeader));
        }

        /// <summary>
        /// The new branch's lookup returns the petty cashier just added, and adding the same DTO
        /// for that branch again throws.
        /// </summary>
        [Fact]
        public void PettyCashierIsFoundByItsBranchWhichTakesNoSecond()
        {
            var branch = NewBranch();
            var service = Fixture.Resolve<IPettyCashierAppService>();
            var pettyCashier = new PettyCashierDTO { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Petty cash").Id, Description = "Front desk" };

            var added = service.AddNewPettyCashier(pettyCashier, Fixture.ServiceHeader);

            Assert.Equal(added.Id, service.FindPettyCashierByBranchId(branch.Id, Fixture.ServiceHeader).Id);
            Assert.Throws<InvalidOperationException>(() => service.AddNewPettyCashier(pettyCashier, Fixture.ServiceHeader));
        }

        /// <summary>
        /// The first type goes through the overload that also takes savings products, given only
        /// the seeded product's Id; the list read back holds that one product, whose description is
        /// expected to be Savings.
        /// </summary>
        [Fact]
        public void EmolumentTypeKeepsItsSavingsProductsAndOnlyOneTypeIsActive()
        {
            var service = Fixture.Resolve<IEmolumentTypeAppService>();
            var first = service.AddNewEmolumentType(new EmolumentTypeDTO { ChartOfAccountId = NewGLAccount("Sitting allowance").Id, Description = "Sitting allowance", Amount = 2000m }, null, new List<SavingsProductDTO> { new SavingsProductDTO { Id = Seeded.SavingsProductId } }, Fixture.ServiceHeader);
            var second = service.AddNewEmolumentType(new EmolumentTypeDTO { ChartOfAccountId = first.ChartOfAccountId, Description = "Mileage", Amount = 500m }, Fixture.ServiceHeader);

            Assert.Equal("Savings", service.FindSavingsProducts(first.Id, Fixture.ServiceHeader).Single().Description);

            // Both DTOs are marked active and updated first, then second; the test expects the
            // later update to leave the second active and the first switched off, so swapping the
            // two calls swaps the expected results.
            first.IsActive = second.IsActive = true;
            service.UpdateEmolumentType(first, Fixture.ServiceHeader);
            service.UpdateEmolumentType(second, Fixture.ServiceHeader);

            Assert.False(service.FindEmolumentType(first.Id, Fixture.ServiceHeader).IsActive);
            Assert.True(service.FindEmolumentType(second.Id, Fixture.ServiceHeader).IsActive);
        }

        /// <summary>
        /// Adds a banker's cheque book on the seeded bank linkage; the next test shows it gets one
        /// leaf per number from initialLeafNumber onward.
        /// </summary>
        private static BankersChequeBookDTO NewChequeBook(int initialLeafNumber, int numberOfLeaves)
        {
            return Fixture.Resolve<IBankersChequeBookAppService>().AddNewBankersChequeBook(new BankersChequeBookDTO { BankLinkageId = Seeded.BankLinkageId, InitialLeafNumber = initialLeafNumber, NumberOfLeaves = numberOfLeaves }, Fixture.ServiceHeader);
        }

        [Fact]
        public void ChequeBookHasItsLeavesAndALeafIsWrittenOnce()
        {
            var service = Fixture.Resolve<IBankersChequeBookAppService>();
            var book = NewChequeBook(100, 5);

            var leaves = service.FindBankersChequeLeaves(book.Id, Fixture.ServiceHeader);

            // A book of 5 leaves from 100 is numbered 100, 101, 102, 103 and 104; the numbers are
            // sorted because the lookup's order is not relied on.
            Assert.Equal(Enumerable.Range(100, 5), leaves.Select(l => l.LeafNumber).OrderBy(n => n));
            var leaf = leaves.First();
            leaf.Payee = "Acme";
            // The same leaf written a second time returns false, and the stored status stays
            // Written.
            Assert.True(service.WriteChequeLeaf(leaf, Fixture.ServiceHeader));
            Assert.False(service.WriteChequeLeaf(leaf, Fixture.ServiceHeader));
            Assert.Equal((int)BankersChequeLeafStatus.Written, service.FindBankersChequeLeaf(leaf.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void CashFundedChequeIsPostedAndPrintedOnce()
        {
            // A one-leaf book starting at 1 gives exactly one leaf, so Single picks it.
            var book = NewChequeBook(1, 1);
            var leaf = Fixture.Resolve<IBankersChequeBookAppService>().FindBankersChequeLeaves(book.Id, Fixture.ServiceHeader).Single();
            var branch = NewBranch();
            var service = Fixture.Resolve<IInHouseChequeAppService>();

            // One cash-funded cheque for 1500 against a new suspense account; the 0 passed with
            // the list is also passed to PrintInHouseCheque below.
            Assert.True(service.AddNewInHouseCheques(new List<InHouseChequeDTO> { new InHouseChequeDTO { BranchId = branch.Id, BankersChequeLeafId = leaf.Id, DebitChartOfAccountId = NewGLAccount("Suspense").Id, Funding = (int)InHouseChequeFunding.Cash, Amount = 1500m, Payee = "Supplier", Reference = "INV-1" } }, 0, Fixture.ServiceHeader));

            var cheque = service.FindUnPrintedInHouseChequesByBranchId(branch.Id, null, Fixture.ServiceHeader).Single();
            Assert.True(service.PrintInHouseCheque(cheque, 0, Fixture.ServiceHeader));
            // Once printed, the branch's unprinted lookup gives null rather than an empty list,
            // and printing the same cheque again returns false.
            Assert.Null(service.FindUnPrintedInHouseChequesByBranchId(branch.Id, null, Fixture.ServiceHeader));
            Assert.False(service.PrintInHouseCheque(cheque, 0, Fixture.ServiceHeader));
        }

        [Fact]
        public void PettyCashRequestTakesItsTemplateReferenceAndIsPaidOnlyOnceAuthorized()
        {
            var branch = NewBranch();
            var service = Fixture.Resolve<IPettyCashRequestAppService>();

            var request = service.AddNewPettyCashRequest(new PettyCashRequestDTO { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Stationery").Id, Amount = 300m, PrimaryDescription = "Pens" }, Fixture.ServiceHeader);

            // The reference is PCR, the branch code padded to three digits and a six-digit serial;
            // a fresh branch has no earlier request, so for branch code 7 it reads PCR/007/000001.
            Assert.Equal(string.Format("PCR/{0:D3}/000001", branch.Code), service.FindPettyCashRequest(request.Id, Fixture.ServiceHeader).DocumentReferenceNumber);
            // Paying before authorization returns null instead of throwing; the same call succeeds
            // once AuthorizePettyCashRequest has returned true.
            Assert.Null(service.PaySundryPettyCashRequest(request, CashPayment(branch.Id, 300m), null, Fixture.ServiceHeader));
            Assert.True(service.AuthorizePettyCashRequest(request, (int)PettyCashTransactionAuthOption.Authorize, Fixture.ServiceHeader));
            Assert.NotNull(service.PaySundryPettyCashRequest(request, CashPayment(branch.Id, 300m), null, Fixture.ServiceHeader));
            Assert.Equal((int)Domain.MainBoundedContext.Enums.PettyCashRequestStatus.Paid, service.FindPettyCashRequest(request.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void PaidPettyCashRequestIsNotAuthorizedOrPaidAgain()
        {
            var branch = NewBranch();
            var service = Fixture.Resolve<IPettyCashRequestAppService>();
            var request = service.AddNewPettyCashRequest(new PettyCashRequestDTO { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Stationery").Id, Amount = 300m, PrimaryDescription = "Pens" }, Fixture.ServiceHeader);
            service.AuthorizePettyCashRequest(request, (int)PettyCashTransactionAuthOption.Authorize, Fixture.ServiceHeader);
            service.PaySundryPettyCashRequest(request, CashPayment(branch.Id, 300m), null, Fixture.ServiceHeader);

            // After payment a single authorization returns false; the batch call's result is not
            // checked, and the next two lines show it reopens nothing, since payment returns null
            // and the status stays Paid.
            Assert.False(service.AuthorizePettyCashRequest(request, (int)PettyCashTransactionAuthOption.Authorize, Fixture.ServiceHeader));
            service.AuthorizePettyCashRequests(new List<PettyCashRequestDTO> { request }, (int)PettyCashTransactionAuthOption.Authorize, "Again", Fixture.ServiceHeader);

            Assert.Null(service.PaySundryPettyCashRequest(request, CashPayment(branch.Id, 300m), null, Fixture.ServiceHeader));
            Assert.Equal((int)Domain.MainBoundedContext.Enums.PettyCashRequestStatus.Paid, service.FindPettyCashRequest(request.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void ApprovedPettyCashRequisitionIsPaidAndCompleted()
        {
            var branch = NewBranch();
            var pettyCashier = Fixture.Resolve<IPettyCashierAppService>().AddNewPettyCashier(new PettyCashierDTO { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Petty cash").Id, Description = "Back office" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IPettyCashRequisitionAppService>();

            // Requisitions hang off a petty cashier rather than a branch, and move on by Approve
            // rather than Authorize.
            var requisition = service.AddNewPettyCashRequisition(new PettyCashRequisitionDTO { PettyCashierId = pettyCashier.Id, Amount = 5000m, PrimaryDescription = "Float top up" }, Fixture.ServiceHeader);
            Assert.True(service.AuthorizePettyCashRequisition(requisition, (int)PettyCashTransactionAuthOption.Approve, Fixture.ServiceHeader));

            Assert.NotNull(service.PaySundryPettyCashRequisition(requisition, CashPayment(branch.Id, 5000m), Fixture.ServiceHeader));
            var paid = service.FindPettyCashRequisition(requisition.Id, Fixture.ServiceHeader);
            // A paid requisition ends as Completed, and its document reference is its padded
            // serial number with no prefix.
            Assert.Equal((int)GeneralStatus.Completed, paid.Status);
            Assert.Equal(paid.PaddedSerialNumber, paid.DocumentReferenceNumber);
        }

        [Fact]
        public void CompletedPettyCashRequisitionIsNotApprovedOrPaidAgain()
        {
            var branch = NewBranch();
            var pettyCashier = Fixture.Resolve<IPettyCashierAppService>().AddNewPettyCashier(new PettyCashierDTO { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Petty cash").Id, Description = "Back office" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IPettyCashRequisitionAppService>();
            var requisition = service.AddNewPettyCashRequisition(new PettyCashRequisitionDTO { PettyCashierId = pettyCashier.Id, Amount = 5000m, PrimaryDescription = "Float top up" }, Fixture.ServiceHeader);
            service.AuthorizePettyCashRequisition(requisition, (int)PettyCashTransactionAuthOption.Approve, Fixture.ServiceHeader);
            service.PaySundryPettyCashRequisition(requisition, CashPayment(branch.Id, 5000m), Fixture.ServiceHeader);

            // Once Completed, a single approval returns false, the batch approval's result is not
            // checked, and a second payment returns null.
            Assert.False(service.AuthorizePettyCashRequisition(requisition, (int)PettyCashTransactionAuthOption.Approve, Fixture.ServiceHeader));
            service.AuthorizePettyCashRequisitions(new List<PettyCashRequisitionDTO> { requisition }, (int)PettyCashTransactionAuthOption.Approve, "Again", Fixture.ServiceHeader);

            Assert.Null(service.PaySundryPettyCashRequisition(requisition, CashPayment(branch.Id, 5000m), Fixture.ServiceHeader));
            Assert.Equal((int)GeneralStatus.Completed, service.FindPettyCashRequisition(requisition.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void TellerCashRequisitionIsPostedOnlyOnceAuthorized()
        {
            var branch = NewBranch();
            // Teller code 4 shows in the reference as 004; the treasury id is a fresh Guid with no
            // saved treasury behind it.
            var teller = Fixture.Add(new Teller { Code = 4, Description = "Counter 4", Type = (int)TellerType.Cashier });
            var service = Fixture.Resolve<ITellerCashRequisitionAppService>();

            var requisition = service.AddNewTellerCashRequisition(new TellerCashRequisitionDTO { BranchId = branch.Id, TellerId = teller.Id, TreasuryId = Guid.NewGuid(), PrimaryDescription = "Opening float", DenominationOneThousandValue = 20000m }, Fixture.ServiceHeader);

            // The teller's padded code follows the branch's: for branch code 12 and teller 4 the
            // reference reads TCR/012/004/000001.
            Assert.Equal(string.Format("TCR/{0:D3}/004/000001", branch.Code), service.FindTellerCashRequisition(requisition.Id, Fixture.ServiceHeader).DocumentReferenceNumber);
            // Posting before authorization returns false; the post after authorization uses the
            // DTO read back afresh rather than the one held since creation.
            Assert.False(service.PostTellerCashRequisition(requisition, Fixture.ServiceHeader));
            Assert.True(service.AuthorizeTellerCashRequisition(requisition, (int)TellerCashTransactionAuthOption.AuthorizeTellerCashRequisition, Fixture.ServiceHeader));
            Assert.True(service.PostTellerCashRequisition(service.FindTellerCashRequisition(requisition.Id, Fixture.ServiceHeader), Fixture.ServiceHeader));
            Assert.Equal((int)TellerCashTransactionStatus.Posted, service.FindTellerCashRequisition(requisition.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void PostedTellerCashRequisitionIsNotAuthorizedAgain()
        {
            var branch = NewBranch();
            // Teller code 5 keeps this teller apart from the code-4 teller made in the test above.
            var teller = Fixture.Add(new Teller { Code = 5, Description = "Counter 5", Type = (int)TellerType.Cashier });
            var service = Fixture.Resolve<ITellerCashRequisitionAppService>();
            var requisition = service.AddNewTellerCashRequisition(new TellerCashRequisitionDTO { BranchId = branch.Id, TellerId = teller.Id, TreasuryId = Guid.NewGuid(), PrimaryDescription = "Opening float", DenominationOneThousandValue = 20000m }, Fixture.ServiceHeader);
            service.AuthorizeTellerCashRequisition(requisition, (int)TellerCashTransactionAuthOption.AuthorizeTellerCashRequisition, Fixture.ServiceHeader);
            service.PostTellerCashRequisition(service.FindTellerCashRequisition(requisition.Id, Fixture.ServiceHeader), Fixture.ServiceHeader);

            // A posted requisition refuses single authorization, and the batch authorization after
            // it leaves the status at Posted.
            Assert.False(service.AuthorizeTellerCashRequisition(requisition, (int)TellerCashTransactionAuthOption.AuthorizeTellerCashRequisition, Fixture.ServiceHeader));
            service.AuthorizeTellerCashRequisitions(new List<TellerCashRequisitionDTO> { requisition }, (int)TellerCashTransactionAuthOption.AuthorizeTellerCashRequisition, "Again", Fixture.ServiceHeader);

            Assert.Equal((int)TellerCashTransactionStatus.Posted, service.FindTellerCashRequisition(requisition.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void PostedEmolumentEntryChargesTheEmolumentAndADeclinedBatchTakesNoEntries()
        {
            // An emolument type of 1200 owned by the customer; the batch takes the type's own
            // ledger account plus the seeded branch and posting period.
            var emolumentType = Fixture.Resolve<IEmolumentTypeAppService>().AddNewEmolumentType(new EmolumentTypeDTO { ChartOfAccountId = NewGLAccount("Allowances").Id, Description = "Per diem", Amount = 1200m, TransactionOwnership = (int)TransactionOwnership.Customer }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IEmolumentBatchAppService>();
            var batch = service.AddNewEmolumentBatch(new EmolumentBatchDTO { EmolumentTypeId = emolumentType.Id, BranchId = Seeded.BranchId, PostingPeriodId = Seeded.PostingPeriodId, ChartOfAccountId = emolumentType.ChartOfAccountId, Reference = "March" }, Fixture.ServiceHeader);

            var entry = service.AddNewEmolumentBatchEntry(new EmolumentBatchEntryDTO { EmolumentBatchId = batch.Id, CustomerAccountId = Seeded.CustomerAccountId, Beneficiary = "Amina" }, Fixture.ServiceHeader);

            // Posting the entry returns true and marks it Posted; declining the batch by audit
            // also returns true, after which adding another entry to it throws.
            Assert.True(service.PostEmolumentBatchEntry(entry.Id, 0, Fixture.ServiceHeader));
            Assert.Equal((int)BatchEntryStatus.Posted, service.FindEmolumentBatchEntry(entry.Id, Fixture.ServiceHeader).Status);
            Assert.True(service.AuditEmolumentBatch(batch, (int)BatchAuthOption.Declined, Fixture.ServiceHeader));
            Assert.Throws<InvalidOperationException>(() => service.AddNewEmolumentBatchEntry(new EmolumentBatchEntryDTO { EmolumentBatchId = batch.Id, CustomerAccountId = Seeded.CustomerAccountId }, Fixture.ServiceHeader));
        }

        [Fact]
        public void ApprovedTreasuryTransferIsPostedWithAFiscalCountOnEachSide()
        {
            var branch = NewBranch();
            var source = Fixture.Add(new Treasury { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Main vault").Id, Description = "Main vault" });
            var destination = Fixture.Add(new Treasury { BranchId = branch.Id, ChartOfAccountId = NewGLAccount("Branch vault").Id, Description = "Branch vault" });
            var service = Fixture.Resolve<ITreasuryManagementRequestAppService>();
            // An inventory transfer between the two new treasuries, counted as 50000 in thousands
            // and 250 in fifties.
            var request = service.AddNewTreasuryManagementRequest(new TreasuryManagementRequestDTO { BranchId = branch.Id, PostingPeriodId = Seeded.PostingPeriodId, TreasuryTrailType = (int)TreasuryTrailType.TreasuryInventoryTransfer, TreasuryTrailSourceId = source.Id, TreasuryTrailDestinationId = destination.Id, DenominationOneThousandValue = 50000m, DenominationFiftyValue = 250m, PrimaryDescription = "Vault transfer" }, Fixture.ServiceHeader);

            // Posting before approval returns null; after approval the same request posts.
            Assert.Null(service.PostTreasuryManagementRequest(request, 0, Fixture.ServiceHeader));
            Assert.True(service.AuthorizeTreasuryManagementRequest(request, (int)TreasuryManagementRequestAuthOption.Approve, Fixture.ServiceHeader));
            Assert.NotNull(service.PostTreasuryManagementRequest(request, 0, Fixture.ServiceHeader));

            var posted = service.FindTreasuryManagementRequest(request.Id, Fixture.ServiceHeader);
            Assert.Equal((int)TreasuryManagementRequestStatus.Posted, posted.Status);
            // The total is the sum of the denomination values given, 50000 + 250 = 50250.
            Assert.Equal(50250m, posted.TotalValue);
            // The repository is queried inside a read-only scope from the same factory that
            // Fixture.Add uses for its writes.
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                var fiscalCounts = Fixture.Resolve<IRepository<FiscalCount>>().AllMatching(new DirectSpecification<FiscalCount>(x => x.TreasuryTrail.SourceId == source.Id), Fixture.ServiceHeader);
                // The trail from the source treasury yields one fiscal count on each treasury's
                // ledger account; both lists are sorted since the query order is not relied on.
                Assert.Equal(new[] { source.ChartOfAccountId, destination.ChartOfAccountId }.OrderBy(x => x), fiscalCounts.Select(x => x.ChartOfAccountId).OrderBy(x => x));
            }
        }

        [Fact]
        public void CheckOutToACashierIsApprovedOnSubmission()
        {
            // A check-out of 900 in hundreds from the seeded treasury to the seeded teller.
            var request = Fixture.Resolve<ITreasuryManagementRequestAppService>().AddNewTreasuryManagementRequest(new TreasuryManagementRequestDTO { BranchId = Seeded.BranchId, PostingPeriodId = Seeded.PostingPeriodId, TreasuryTrailType = (int)TreasuryTrailType.CheckOutToTeller, TreasuryTrailSourceId = Seeded.TreasuryId, TreasuryTrailDestinationId = Seeded.TellerId, DenominationOneHundredValue = 900m }, Fixture.ServiceHeader);

            // The DTO returned by the add already reads Approved, with no authorize call made.
            Assert.Equal((int)TreasuryManagementRequestStatus.Approved, request.Status);
        }
    }
}
