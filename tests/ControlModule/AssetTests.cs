/*
 * Tests the asset and asset finance order services: registering assets, moving them, auditing and
 * authorising disposals, running yearly depreciation and numbering finance orders. NewAsset blocks
 * on the async add and gives each asset a 5-year life, its purchase price as opening book value
 * and a unique tag. Depreciation tests backdate an asset's created date, and sometimes its type's
 * method, with raw SQL against the prefixed tables, so that one depreciation run treats the asset
 * as bought in an earlier year. Posted amounts are then checked on the ledger accounts read back
 * from the asset's item register type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.ControlModule
{
    public class AssetTests
    {
        /// <summary>
        /// Uses .Result, so a failure inside the service surfaces as an AggregateException with the
        /// real error as its inner exception.
        /// </summary>
        private static AssetDTO NewAsset(ItemRegisterDTO item, decimal purchasePrice, decimal residualValue)
        {
            return Seed.Resolve<IAssetAppService>().AddNewAssetAsync(new AssetDTO { ItemRegisterId = item.Id, BranchId = Seed.Branch().Id, TagNumber = "AST-" + Guid.NewGuid().ToString("N"), PurchasePrice = purchasePrice, OpeningBookValue = purchasePrice, ResidualValue = residualValue, UsefulLife = 5, Status = (byte)AssetStatus.InStore }, 0, Seed.Header).Result;
        }

        [Fact]
        public void AddedAssetIsFoundByTagNumber()
        {
            var item = Seed.AssetItem("AS-100");

            // The JSON command omits UsefulLife, Status and ResidualValue.
            var added = (AssetDTO)Fixture.Execute("IAssetAppService.AddNewAssetAsync {\"assetDTO\": {\"ItemRegisterId\": \"" + item.Id + "\", \"BranchId\": \"" + Seed.Branch().Id + "\", \"TagNumber\": \"TAG-100\", \"PurchasePrice\": 1500, \"OpeningBookValue\": 1500}, \"moduleNavigationItemCode\": 0}");

            var page = (PageCollectionInfo<AssetDTO>)Fixture.Execute("IAssetAppService.FindAssetsAsync {\"text\": \"TAG-100\", \"pageIndex\": 0, \"pageSize\": 10}");
            Assert.Equal(added.Id, page.PageCollection.Single().Id);
            // The 5 comes from the item register's asset type, since the asset itself was given no
            // useful life.
            Assert.Equal(5, page.PageCollection.Single().ItemRegisterAssetTypeUsefulLife);
        }

        [Fact]
        public void AssetWhoseResidualValueExceedsItsCostIsRefused()
        {
            // A residual of 200 above a cost of 100 is refused; the AggregateException comes from
            // NewAsset's .Result.
            var exception = Assert.Throws<AggregateException>(() => NewAsset(Seed.AssetItem("AS-101"), 100, 200));

            Assert.Contains("ResidualValue", exception.InnerException.Message);
        }

        [Fact]
        public void MovedAssetTakesItsDestinationAndIsDeployed()
        {
            var service = Seed.Resolve<IAssetAppService>();
            // Starts as Acquired with no price, so the move alone decides the status checked
            // below.
            var asset = service.AddNewAssetAsync(new AssetDTO { ItemRegisterId = Seed.AssetItem("AS-102").Id, BranchId = Seed.Branch().Id, TagNumber = "TAG-102", Status = (byte)AssetStatus.Acquired }, 0, Seed.Header).Result;
            var departmentId = Guid.NewGuid();

            // One movement to a new department; the batch call returns true.
            Assert.True(service.AddNewAssetMovementHistoryAsync(new List<AssetMovementHistoryDTO> { new AssetMovementHistoryDTO { AssetId = asset.Id, DestinationDepartmentId = departmentId, Sender = "Stores", Recipient = "ICT", Remarks = "Issue" } }, Seed.Header).Result);

            var moved = service.FindAssetAsync(asset.Id, Seed.Header).Result;
            // The move writes its destination department onto the asset and marks it Deployed.
            Assert.Equal(departmentId, moved.DepartmentId);
            Assert.Equal((byte)AssetStatus.Deployed, moved.Status);
            Assert.Equal("ICT", service.FindLatestAssetMovementHistoryByAssetIdAsync(asset.Id, Seed.Header).Result.Recipient);
        }

        [Fact]
        public void AuditedDisposalIsAuthorizedOnceAndPostsTheAssetOut()
        {
            var service = Seed.Resolve<IAssetAppService>();
            // Cost 4000 and residual 0, disposed of below for 2500.
            var asset = NewAsset(Seed.AssetItem("AS-103"), 4000, 0);
            var stored = service.FindAssetAsync(asset.Id, Seed.Header).Result;
            // The disposal carries the four ledger accounts read back from the stored asset's
            // type, and its postings go to them.
            var disposal = service.AddNewAssetDisposalAsync(new AssetDisposalDTO { AssetId = asset.Id, BranchId = asset.BranchId, Reason = "Obsolete", Condition = (byte)AssetCondition.Poor, DisposalPrice = 2500, AssetChartOfAccountId = stored.ItemRegisterAssetTypeChartOfAccountId, AssetAccumulatedDepreciationAccountId = stored.ItemRegisterAssetTypeAccumulatedDepreciationAccountId, AssetDepreciationExpenseAccountId = stored.ItemRegisterAssetTypeDepreciationExpenseAccountId, AssetGainLossAccountId = stored.ItemRegisterAssetTypeGainLossAccountId }, Seed.Header).Result;
            var found = service.FindAssetDisposalsAsync((int)ProcurementAuditStatus.Pending, DateTime.Today, DateTime.Today.AddDays(1), "Obsolete", 0, 10, Seed.Header).Result.PageCollection.Single(x => x.Id == disposal.Id);

            // Authorisation depends on audit: before auditing it returns false, after auditing it
            // returns true once, and a second authorisation returns false.
            Assert.False(service.AuthorizeAssetDisposalAsync(found, (int)ProcurementAuthOption.Authorize, 0, Seed.Header).Result);
            Assert.True(service.AuditAssetDisposalAsync(found, (int)ProcurementAuditOption.Audit, Seed.Header).Result);
            Assert.True(service.AuthorizeAssetDisposalAsync(found, (int)ProcurementAuthOption.Authorize, 0, Seed.Header).Result);
            Assert.False(service.AuthorizeAssetDisposalAsync(found, (int)ProcurementAuthOption.Authorize, 0, Seed.Header).Result);

            // ConditionDescription holds the name of the Poor condition code.
            Assert.Equal("Poor", found.ConditionDescription);
            Assert.Equal((byte)AssetStatus.Disposed, service.FindAssetAsync(asset.Id, Seed.Header).Result.Status);
            // Two amounts reach the gain/loss account, 2500 for the disposal price and 1500 for
            // the 4000 cost less that price, both as negatives.
            Assert.Equal(new[] { -2500m, -1500m }, Seed.PostedAmounts(stored.ItemRegisterAssetTypeGainLossAccountId).OrderBy(x => x));
        }

        [Fact]
        public void YearlyDepreciationChargesStraightLineOnAssetsBoughtInEarlierYears()
        {
            var service = Seed.Resolve<IAssetAppService>();
            var asset = NewAsset(Seed.AssetItem("AS-104"), 10000, 1000);
            // Backdating the created date by one year makes the asset due for a charge in this
            // run.
            Seed.Sql("UPDATE " + DefaultSettings.Instance.TablePrefix + "assets SET createddate = @createdDate WHERE id = @id", new { createdDate = DateTime.Today.AddYears(-1), id = asset.Id });

            Assert.True(service.AddNewAssetDepreciationAsync(0, Seed.Header).Result);

            var depreciation = service.FindLastAssetDepreciationByAssetIdAsync(asset.Id, Seed.Header).Result;
            // Straight line: (10000 - 1000) / 5 = 1800 a year, a rate of 100 / 5 = 20, and 10000 -
            // 1800 = 8200 left.
            Assert.Equal(1800m, depreciation.DepreciationExpenses);
            Assert.Equal(20m, depreciation.DepreciationRate);
            Assert.Equal(8200m, depreciation.EndingBookValue);
            // Exactly one 1800 posting reaches the accumulated depreciation account.
            Assert.Equal(new[] { 1800m }, Seed.PostedAmounts(service.FindAssetAsync(asset.Id, Seed.Header).Result.ItemRegisterAssetTypeAccumulatedDepreciationAccountId));
        }

        [Fact]
        public void SecondDepreciationRunInTheSameYearChargesNothingMore()
        {
            var service = Seed.Resolve<IAssetAppService>();
            var asset = NewAsset(Seed.AssetItem("AS-107"), 10000, 1000);
            Seed.Sql("UPDATE " + DefaultSettings.Instance.TablePrefix + "assets SET createddate = @createdDate WHERE id = @id", new { createdDate = DateTime.Today.AddYears(-1), id = asset.Id });

            Assert.True(service.AddNewAssetDepreciationAsync(0, Seed.Header).Result);
            // A second run in the same year; its result is not asserted, only that nothing more is
            // charged.
            service.AddNewAssetDepreciationAsync(0, Seed.Header).Wait();

            // Accumulated depreciation and the ledger both stay at the single 1800 charge.
            Assert.Equal(1800m, service.FindLastAssetDepreciationByAssetIdAsync(asset.Id, Seed.Header).Result.AccumulatedDepreciation);
            Assert.Equal(new[] { 1800m }, Seed.PostedAmounts(service.FindAssetAsync(asset.Id, Seed.Header).Result.ItemRegisterAssetTypeAccumulatedDepreciationAccountId));
        }

        [Fact]
        public void YearlyDepreciationRatesDecliningBalanceAndSumOfYearsDigitsFromTheYearOfAcquisition()
        {
            var service = Seed.Resolve<IAssetAppService>();
            var decliningItem = Seed.AssetItem("AS-105");
            var digitsItem = Seed.AssetItem("AS-106");
            // The two item types are switched to other methods before their assets are added.
            Seed.Sql("UPDATE " + DefaultSettings.Instance.TablePrefix + "assettypes SET depreciationmethod = @method WHERE id = @id", new { method = (int)DepreciationMethod.DecliningBalance, id = decliningItem.AssetTypeId });
            Seed.Sql("UPDATE " + DefaultSettings.Instance.TablePrefix + "assettypes SET depreciationmethod = @method WHERE id = @id", new { method = (int)DepreciationMethod.SumYearDigits, id = digitsItem.AssetTypeId });
            var declining = NewAsset(decliningItem, 10000, 1000);
            var digits = NewAsset(digitsItem, 10000, 1000);
            // 15 January of last year puts both assets in their first year of life for this run.
            Seed.Sql("UPDATE " + DefaultSettings.Instance.TablePrefix + "assets SET createddate = @createdDate WHERE id IN (@decliningId, @digitsId)", new { createdDate = new DateTime(DateTime.Today.Year - 1, 1, 15), decliningId = declining.Id, digitsId = digits.Id });

            Assert.True(service.AddNewAssetDepreciationAsync(0, Seed.Header).Result);

            var decliningDepreciation = service.FindLastAssetDepreciationByAssetIdAsync(declining.Id, Seed.Header).Result;
            // Declining balance rate is 1 - (1000 / 10000)^(1/5) = 1 - 0.630957 = 0.369043;
            // applied to 10000 it gives 3690.43.
            Assert.Equal(0.369m, Math.Round(decliningDepreciation.DepreciationRate, 3));
            Assert.Equal(3690.43m, Math.Round(decliningDepreciation.DepreciationExpenses, 2));
            var digitsDepreciation = service.FindLastAssetDepreciationByAssetIdAsync(digits.Id, Seed.Header).Result;
            // Sum of years digits: 1+2+3+4+5 = 15, first-year fraction 5/15 = 0.3333, and 9000
            // depreciable times 5/15 = 3000.
            Assert.Equal(3000m, Math.Round(digitsDepreciation.DepreciationExpenses, 2));
            Assert.Equal(0.3333m, Math.Round(digitsDepreciation.DepreciationRate, 4));
        }

        [Fact]
        public void FinanceOrderGetsItsReferenceNumberFromTheTemplate()
        {
            var service = Seed.Resolve<IAssetFinanceOrderAppService>();

            // Two lines: 1 x 150000 and 2 x 2500.
            var order = service.AddNewAssetFinanceOrder(new AssetFinanceOrderDTO { SupplierId = Guid.NewGuid(), Description = "Motorcycle" }, new List<AssetFinanceOrderEntryDTO> { new AssetFinanceOrderEntryDTO { Description = "Motorcycle", Quantity = 1, UnitCost = 150000 }, new AssetFinanceOrderEntryDTO { Description = "Helmet", Quantity = 2, UnitCost = 2500 } }, Seed.Header);

            // The reference is AFO, the sequential id padded to six digits, then the creation
            // month and two-digit year; sequential id 42 gives AFO/000042/ followed by those two
            // parts.
            Assert.Equal(string.Format("AFO/{0:D6}/{1:MM}/{1:yy}", order.SequentialId, order.CreatedDate), service.FindAssetFinanceOrder(order.Id, Seed.Header).DocumentReferenceNumber);
            var entries = service.FindAssetFinanceOrderEntriesAsync(order.Id, Seed.Header).Result;
            Assert.Equal(2, entries.Count);
            // 150000 + 2 x 2500 = 155000.
            Assert.Equal(155000m, entries.Sum(x => x.TotalCost));
        }

    }
}
