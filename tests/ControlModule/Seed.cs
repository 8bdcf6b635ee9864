/*
 * Creates the rows the control module tests depend on, and passes calls through to Fixture. Some
 * helpers add rows through resolved application services with the shared Header. GL accounts,
 * branches, supplier types and asset types are added directly with Fixture.Add. The helpers build
 * on each other: SupplierType adds two GL accounts, and InventoryItem adds a category, package
 * type and unit of measure before the item. Row-building helpers add new rows on every call rather
 * than reusing earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetTypeAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierTypeAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Tests.ControlModule
{
    /// <summary>
    /// Rows that the control module's tests stand on.
    /// </summary>
    internal static class Seed
    {
        /// <summary>
        /// Shared by Branch and GLAccount to draw numeric codes.
        /// </summary>
        private static readonly Random _random = new Random();

        public static ServiceHeader Header
        {
            get { return Fixture.ServiceHeader; }
        }

        public static T Resolve<T>()
        {
            return Fixture.Resolve<T>();
        }

        /// <summary>
        /// Runs a raw SQL command with its parameters through the Branch repository while a context
        /// scope from the factory is open. The scope is disposed after the command.
        /// </summary>
        public static void Sql(string command, params object[] parameters)
        {
            using (var scope = Resolve<IDbContextScopeFactory>().Create())
            {
                Resolve<IRepository<Branch>>().DatabaseExecuteSqlCommand(command, Header, parameters);
            }
        }

        public static List<decimal> PostedAmounts(Guid? chartOfAccountId)
        {
            using (Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                // ToList runs inside the using block, so the amounts are read while the read-only
                // scope is still open.
                return Resolve<IRepository<JournalEntry>>().AllMatching(new DirectSpecification<JournalEntry>(x => x.ChartOfAccountId == chartOfAccountId), Header).Select(x => x.Amount).ToList();
            }
        }

        public static Branch Branch()
        {
            // Random.Next excludes its upper bound, so branch codes fall in 100 to 998.
            return Fixture.Add(new Branch { Code = _random.Next(100, 999), Description = "Stores" });
        }

        public static ChartOfAccount GLAccount(string accountName)
        {
            // Account codes fall in 10000 to 99998. The accountName is what tests read back, as
            // FoundSupplierShowsItsTypesAccount does.
            return Fixture.Add(new ChartOfAccount { AccountCode = _random.Next(10000, 99999), AccountName = accountName });
        }

        public static SupplierType SupplierType()
        {
            // The Accounts Payable account becomes the supplier type's ChartOfAccountId. Invoice
            // postings are checked against that account, and FoundSupplierShowsItsTypesAccount
            // expects that name.
            return Fixture.Add(new SupplierType { Description = "Trade", ChartOfAccountId = GLAccount("Accounts Payable").Id, GoodsReceivedNotInvoicedChartOfAccountId = GLAccount("Goods Received Not Invoiced").Id });
        }

        public static SupplierDTO Supplier(string description, SupplierType supplierType = null)
        {
            // When no supplierType is given, a new one is created, so each such supplier gets its
            // own payable account.
            return Resolve<ISupplierAppService>().AddNewSupplierAsync(new SupplierDTO { SupplierTypeId = (supplierType ?? SupplierType()).Id, Description = description, CreditPeriod = 30 }, Header).Result;
        }

        /// <summary>
        /// Each call makes its own category, with stock and expense accounts, plus its own package
        /// type and unit of measure. The 12.5 estimated cost is what a received unit cost later
        /// replaces.
        /// </summary>
        public static ItemRegisterDTO InventoryItem(string code)
        {
            var category = Resolve<IInventoryCategoryAppService>().AddNewInventoryCategoryAsync(new InventoryCategoryDTO { Description = "Stationery", ChartOfAccountId = GLAccount("Stationery Stock").Id, ExpenseChartOfAccountId = GLAccount("Stationery Expense").Id }, Header).Result;
            var packageType = Resolve<IInventoryPackageTypeAppService>().AddNewInventoryPackageTypeAsync(new InventoryPackageTypeDTO { Description = "Carton" }, Header).Result;
            var unitOfMeasure = Resolve<IInventoryUnitOfMeasureAppService>().AddNewInventoryUnitOfMeasureAsync(new InventoryUnitOfMeasureDTO { Description = "Ream", Contains = 500 }, Header).Result;

            return Resolve<IItemRegisterAppService>().AddNewItemRegisterAsync(new ItemRegisterDTO { ItemType = ItemTypeEnum.Inventory, Code = code, Description = "Paper " + code, InventoryCategoryId = category.Id, InventoryPackageTypeId = packageType.Id, InventoryUnitOfMeasureId = unitOfMeasure.Id, EstimatedUnitCost = 12.5m }, Header).Result;
        }

        public static ItemRegisterDTO AssetItem(string code)
        {
            var assetType = Fixture.Add(new AssetType { Description = "Computers", ChartOfAccountId = GLAccount("Computer Equipment").Id, AccumulatedDepreciationAccountId = GLAccount("Accumulated Depreciation").Id, DepreciationExpenseAccountId = GLAccount("Depreciation Expense").Id, GainLossAccountId = GLAccount("Disposal Gain/Loss").Id, DepreciationMethod = (int)DepreciationMethod.StraightLine, UsefulLife = 5 });

            // The PPE item carries an AssetTypeId, which AssetItemWithoutAnAssetTypeIsRefused
            // shows is required.
            return Resolve<IItemRegisterAppService>().AddNewItemRegisterAsync(new ItemRegisterDTO { ItemType = ItemTypeEnum.PPE, Code = code, Description = "Laptop " + code, AssetTypeId = assetType.Id }, Header).Result;
        }

        public static Guid Employee(Guid branchId)
        {
            var individual = new Individual(0, 0, 0, "Jane", "Storekeeper", null, 0, 0, null, null, 0, 0, null, 0, null, 0, null, 0);
            // The employee is built on a new individual customer at the given branch.
            var customer = Fixture.Add(CustomerFactory.CreateCustomer(branchId, null, null, null, null, null, null, null, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, "0700000000"), null, null, null));

            // Returns only the new employee's id; Seeded.DesignationId supplies the designation.
            return Resolve<IEmployeeAppService>().AddNewEmployee(new EmployeeDTO { CustomerId = customer.Id, BranchId = branchId, DesignationId = Seeded.DesignationId }, Header).Id;
        }
    }
}
