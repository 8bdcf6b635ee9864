/*
 * Runs parameterized SQL, mostly stored procedures, through Dapper against the database that the
 * configuration service picks for each ServiceHeader, and returns DTOs, decimal totals, counts or
 * single values. Each method opens its own connection in a using block; BulkInsert hands the
 * connection string to SqlBulkCopy instead. Calls therefore share no connection, transaction or
 * cached data and can be made in any order. Customer, account and standing-order rows are first
 * read into bulk-copy types named after the columns and then copied into the application DTOs.
 * Numeric results are summed, and single lookups keep the first row. What an empty result yields
 * differs from method to method.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.LoanOriginationsModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Dapper;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.AdministrationModule;


namespace Application.MainBoundedContext.Services
{
    /// <summary>
    /// The only instance state is the configuration service set in the constructor. Every query
    /// builds and disposes its own connection, so nothing about one call is kept for the next.
    /// </summary>
    public class SqlCommandAppService : ISqlCommandAppService
    {
        #region Fields

        /// <summary>
        /// Consulted on every call with the caller's ServiceHeader. The database a method reaches
        /// is therefore decided per call by the header passed in, not fixed when the service is
        /// constructed.
        /// </summary>
        private readonly IConfigurationService _configurationService;

        #endregion

        #region Constructor

        /// <summary>
        /// Fails fast with ArgumentNullException when no configuration service is supplied. Without
        /// this check, the first query would fail later with a NullReferenceException at the
        /// GetConnectionString call.
        /// </summary>
        public SqlCommandAppService(IConfigurationService configurationService)
        {
            if (configurationService == null)
            {
                throw new ArgumentNullException("configurationService");
            }

            _configurationService = configurationService;
        }

        #endregion

        /// <summary>
        /// Returns one CustomerDTO per row from sp_FindCustomerByPayrollNumber, in the order the
        /// procedure yields them. The result is an empty list rather than null when nothing
        /// matches, and several matching customers produce several entries.
        /// </summary>
        public List<CustomerDTO> FindCustomersByPayrollNumber(string payrollNumber, ServiceHeader serviceHeader)
        {
            var customers = new List<CustomerDTO>();

            // Dapper opens a closed connection for the duration of a query and closes it
            // afterwards, so no explicit Open call is needed. The using block disposes the
            // connection when the method leaves it.
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Dapper binds the anonymous object's member to the placeholder of the same name.
                // The EXEC text then passes that value positionally, so the order of placeholders
                // in the string decides which procedure parameter receives it. Query buffers all
                // rows by default, so the list is complete before the connection is disposed.
                var bulkCopyCustomers = connection.Query<CustomerBulkCopyDTO>(
                    "EXEC sp_FindCustomerByPayrollNumber @pIndividual_PayrollNumber",
                    new
                    {
                        @pIndividual_PayrollNumber = payrollNumber
                    }).ToList();

                if (bulkCopyCustomers != null)
                {
                    foreach (var customer in bulkCopyCustomers)
                    {
                        // The bulk-copy row keeps underscore names that follow the result columns,
                        // such as Individual_FirstName and Address_City, and this initializer
                        // flattens them into the DTO's names. A new column reaches callers only
                        // after it is added to CustomerBulkCopyDTO and also copied here.
                        var tmpCustomer = new CustomerDTO
                        {
                            Id = customer.Id,
                            DutyStationId = customer.DutyStationId,
                            EmployerId = customer.EmployerId,
                            AdministrativeDivisionId = customer.AdministrativeDivisionId,
                            EnrollmentRequestId = customer.EnrollmentRequestId,
                            RelationshipManagerId = customer.RelationshipManagerId,
                            MembershipClassId = customer.MembershipClassId,
                            SerialNumber = customer.SerialNumber,
                            MemberNumber = customer.MemberNumber,
                            AccountNumber = customer.AccountNumber,
                            PersonalIdentificationNumber =
                                customer.PersonalIdentificationNumber,
                            IndividualType = customer.Individual_Type,
                            IndividualFirstName = customer.Individual_FirstName,
                            IndividualLastName = customer.Individual_LastName,
                            IndividualIdentityCardType = customer.Individual_IdentityCardType,
                            IndividualIdentityCardNumber = customer.Individual_IdentityCardNumber,
                            IndividualIdentityCardSerialNumber =
                                customer.Individual_IdentityCardSerialNumber,
                            IndividualSalutation = customer.Individual_Salutation,
                            IndividualGender = customer.Individual_Gender,
                            IndividualMaritalStatus = customer.Individual_MaritalStatus,
                            IndividualNationality = customer.Individual_Nationality,
                            IndividualBirthDate = customer.Individual_BirthDate,
                            IndividualEmploymentDesignation =
                                customer.Individual_EmploymentDesignation,
                            IndividualEmploymentTermsOfService =
                                customer.Individual_EmploymentTermsOfService,
                            IndividualEmploymentDate = customer.Individual_EmploymentDate,
                            IndividualDisabilityType = customer.Individual_DisabilityType,
                            IndividualHudumaNumber = customer.Individual_HudumaNumber,
                            NonIndividualDescription = customer.NonIndividual_Description,
                            NonIndividualRegistrationNumber =
                                customer.NonIndividual_RegistrationNumber,
                            NonIndividualDateEstablished =
                                customer.NonIndividual_DateEstablished,
                            AddressAddressLine1 = customer.Address_AddressLine1,
                            AddressAddressLine2 = customer.Address_AddressLine2,
                            AddressStreet = customer.Address_Street,
                            AddressPostalCode = customer.Address_PostalCode,
                            AddressCity = customer.Address_City,
                            AddressEmail = customer.Address_Email,
                            AddressLandLine = customer.Address_LandLine,
                            AddressMobileLine = customer.Address_MobileLine,
                            PassportImageId = customer.PassportImageId,
                            SignatureImageId = customer.SignatureImageId,
                            IdentityCardFrontSideImageId = customer.IdentityCardFrontSideImageId,
                            IdentityCardBackSideImageId = customer.IdentityCardBackSideImageId,
                            Reference1 = customer.Reference1,
                            Reference2 = customer.Reference2,
                            Reference3 = customer.Reference3,
                            IsLocked = customer.IsLocked,
                            RegistrationDate = customer.RegistrationDate,
                            RecruitedBy = customer.RecruitedBy,
                            CreatedBy = customer.CreatedBy,
                            CreatedDate = customer.CreatedDate
                        };

                        customers.Add(tmpCustomer);
                    }
                }
            }

            return customers;
        }

        /// <summary>
        /// Looks up one account by id and returns it as a CustomerAccountDTO, or null when the
        /// procedure returns no row. Because the loop breaks after the first row, any further rows
        /// are ignored.
        /// </summary>
        public CustomerAccountDTO FindCustomerAccountById(Guid customerAccountId,
            ServiceHeader serviceHeader)
        {
            CustomerAccountDTO customerAccount = null;

            // The connection is declared with var here and with IDbConnection in other methods.
            // Dapper's extension methods work on both, so the choice does not change behaviour.
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The single @pCustomerAccountId value is all the procedure receives. The rows are
                // buffered into a list before the loop, so the break below only stops the mapping,
                // not a live reader.
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerAccountById @pCustomerAccountId",
                    new
                    {
                        @pCustomerAccountId = customerAccountId
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        // The (int) casts turn the bulk-copy row's ProductCode and Status into the
                        // plain integers the DTO stores. This mapping also copies LoanCaseId and
                        // CustomerAccountType_SequenceNumber, which the asynchronous variant and
                        // the list lookups below do not set.
                        customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            LoanCaseId = customerAccountBulkCopy.LoanCaseId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeSequenceNumber = customerAccountBulkCopy.CustomerAccountType_SequenceNumber,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        // Taking the first row this way leaves customerAccount as null when the
                        // sequence is empty. That null is what callers receive for an unknown id.
                        break;
                    }
                }
            }

            return customerAccount;
        }

        /// <summary>
        /// Uses the same procedure and the same first-row-or-null rule as FindCustomerAccountById,
        /// but awaits QueryAsync so the calling thread is not held during the database round trip.
        /// </summary>
        public async Task<CustomerAccountDTO> FindCustomerAccountByIdAsync(Guid customerAccountId,
            ServiceHeader serviceHeader)
        {
            CustomerAccountDTO customerAccount = null;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The awaited result is enumerated directly without ToList. The first row is
                // mapped and the rest are skipped.
                var bulkCopyCustomerAccounts = await connection.QueryAsync<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerAccountById @pCustomerAccountId",
                    new
                    {
                        @pCustomerAccountId = customerAccountId
                    });

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        // This copy leaves LoanCaseId and CustomerAccountTypeSequenceNumber at
                        // their default values. Code that needs those two fields gets them only
                        // from the synchronous FindCustomerAccountById.
                        customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        break;
                    }
                }
            }

            return customerAccount;
        }

        /// <summary>
        /// Returns every row of sp_FindCustomerAccountByTargetProductIdAndPayrollNumber as a
        /// CustomerAccountDTO, or an empty list when none match. Both filters are applied inside
        /// the procedure; this method only forwards them.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsByTargetProductIdAndPayrollNumber(
            Guid targetProductId, string payrollNumber, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The target product id comes first and the payroll number second in the EXEC
                // text. The procedure receives them in that position, whatever order the anonymous
                // members are written in.
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerAccountByTargetProductIdAndPayrollNumber @pCustomerAccountType_TargetProductId, @pIndividual_PayrollNumber",
                    new
                    {
                        @pCustomerAccountType_TargetProductId = targetProductId,
                        @pIndividual_PayrollNumber = payrollNumber
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        // The list lookups in this class, and the asynchronous single lookup, copy
                        // the same ten fields in the same way. A field added to CustomerAccountDTO
                        // has to be added to each of these initializers separately.
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Like the payroll-number lookup, but also narrowed by a payroll number type id. Three
        /// values go to sp_FindCustomerAccountByTargetProductIdAndPayrollNumberType in the order
        /// target product, payroll number type, payroll number.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsByTargetProductIdAndPayrollNumberTypeId(
            Guid targetProductId, Guid payrollNumberTypeId, string payrollNumber, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // This procedure's placeholder is @pPayrollNumber, not @pIndividual_PayrollNumber
                // as in the method above. Each placeholder must match an anonymous member name, so
                // a rename has to change both together or the command is sent without that
                // parameter.
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerAccountByTargetProductIdAndPayrollNumberType @pCustomerAccountType_TargetProductId, @pPayrollNumberTypeId, @pPayrollNumber",
                    new
                    {
                        @pCustomerAccountType_TargetProductId = targetProductId,
                        @pPayrollNumberTypeId = payrollNumberTypeId,
                        @pPayrollNumber = payrollNumber
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Returns every account whose type targets the given product, with no customer or payroll
        /// filter. All rows are buffered in memory before mapping, so the cost grows with the
        /// number of accounts on that product.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsByTargetProductId(
            Guid targetProductId, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Only the product id is sent. Any further narrowing, such as by status, happens
                // inside the procedure or not at all, because the mapping below copies every row
                // it is given.
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerAccountByTargetProductId @pCustomerAccountType_TargetProductId",
                    new
                    {
                        @pCustomerAccountType_TargetProductId = targetProductId
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Forwards an employer id and a loan product id to
        /// sp_FindCustomerLoanAccountsGivenEmployerAndLoanProduct. The resulting rows are mapped
        /// exactly like the other account lookups, into a list that may be empty.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsGivenEmployerAndLoanProduct(Guid employerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The placeholders here lack the p prefix used elsewhere. Their names only have to
                // match the anonymous members, because the EXEC passes the values to the procedure
                // by position.
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerLoanAccountsGivenEmployerAndLoanProduct @EmployerID, @LoanProductID",
                    new
                    {
                        @EmployerID = employerId,
                        @LoanProductID = loanProductId
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Same shape as the employer lookup, but keyed by credit type and loan product through
        /// sp_FindCustomerLoanAccountsGivenCreditTypeAndLoanProduct. It also returns an empty list
        /// rather than null.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsGivenCreditTypeAndLoanProduct(Guid creditTypeId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerLoanAccountsGivenCreditTypeAndLoanProduct @CreditTypeID, @LoanProductID",
                    new
                    {
                        @CreditTypeID = creditTypeId,
                        @LoanProductID = loanProductId
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Finds the accounts a given customer holds whose type targets the given product. It
        /// returns a list, so callers must handle zero, one or several accounts rather than assume
        /// a single match.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsByTargetProductIdAndCustomerId(Guid targetProductId,
            Guid customerId, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_FindCustomerAccountByTargetProductIdAndCustomerId @pCustomerAccountType_TargetProductId, @pCustomerId",
                    new
                    {
                        @pCustomerAccountType_TargetProductId = targetProductId,
                        @pCustomerId = customerId
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Runs sp_DeleteDebitBatchEntries for one debit batch and returns the count that Dapper's
        /// Execute reports. That count is whatever the procedure's statements report as affected
        /// rows.
        /// </summary>
        public int DeleteDebitBatchEntries(Guid debitBatchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The return sits inside the using block, yet the connection is still disposed as
                // control leaves the method.
                var rowsAffected = connection.Execute("EXEC sp_DeleteDebitBatchEntries @DebitBatchId",
                    new
                    {
                        @DebitBatchId = debitBatchId
                    });

                return rowsAffected;
            }
        }

        /// <summary>
        /// The procedure may return any number of single-column decimal rows, and they are added
        /// together. For example, rows of 1500.00 and 250.50 give 1750.50.
        /// </summary>
        public decimal FindCreditBatchEntriesTotal(Guid creditBatchId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumCreditBatchEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumCreditBatchEntries @CreditBatchId",
                    new
                    {
                        @CreditBatchId = creditBatchId
                    });

                if (sumCreditBatchEntriesResult != null)
                {
                    // Sum over an empty sequence is 0. A batch with no entries and a batch whose
                    // entries net to zero therefore look the same to the caller.
                    total = sumCreditBatchEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Totals bank-to-mobile requests between two dates for one transaction type. The procedure
        /// alone decides whether endDate itself is inside the range and how transactionType is
        /// interpreted.
        /// </summary>
        public decimal FindBankToMobileRequestsTotal(DateTime startDate, DateTime endDate, int transactionType, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The three values are passed in the order start date, end date, transaction type.
                // Rows are summed, so a procedure that returns one row per group still yields a
                // single grand total.
                var sumBankToMobileRequestsResult = connection.Query<decimal>(
                    "EXEC sp_SumBankToMobileRequests @StartDate, @EndDate, @TransactionType",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @TransactionType = transactionType
                    });

                if (sumBankToMobileRequestsResult != null)
                {
                    total = sumBankToMobileRequestsResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Same shape as FindBankToMobileRequestsTotal, with the same three parameters in the same
        /// order, but it runs sp_SumBrokerRequests.
        /// </summary>
        public decimal FindBrokerRequestsTotal(DateTime startDate, DateTime endDate, int transactionType, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumBankToMobileRequestsResult = connection.Query<decimal>(
                    "EXEC sp_SumBrokerRequests @StartDate, @EndDate, @TransactionType",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @TransactionType = transactionType
                    });

                if (sumBankToMobileRequestsResult != null)
                {
                    // With no rows the total stays zero. With several rows, for example 40.00 and
                    // 60.00, the caller sees 100.00.
                    total = sumBankToMobileRequestsResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Adds an alternate-channel type and a message type indicator string to the date range.
        /// The four values reach sp_SumAlternateChannelRequests in the order shown in the command
        /// text.
        /// </summary>
        public decimal FindAlternateChannelRequestsTotal(DateTime startDate, DateTime endDate, int alternateChannelType, string messageTypeIndicator, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumAlternateChannelRequestsResult = connection.Query<decimal>(
                    "EXEC sp_SumAlternateChannelRequests @StartDate, @EndDate, @AlternateChannelType, @MessageTypeIndicator",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @AlternateChannelType = alternateChannelType,
                        @MessageTypeIndicator = messageTypeIndicator
                    });

                if (sumAlternateChannelRequestsResult != null)
                {
                    total = sumAlternateChannelRequestsResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows sp_SumAccruedInterestBatchEntries returns for one accrued interest
        /// batch, giving 0 when it returns none.
        /// </summary>
        public decimal FindAccruedInterestBatchEntriesTotal(Guid accruedInterestBatchId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumAccruedInterestBatchEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumAccruedInterestBatchEntries @AccruedInterestBatchId",
                    new
                    {
                        @AccruedInterestBatchId = accruedInterestBatchId
                    });

                if (sumAccruedInterestBatchEntriesResult != null)
                {
                    total = sumAccruedInterestBatchEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Runs sp_DeleteCreditBatchEntries for one credit batch and returns the count that Execute
        /// reports.
        /// </summary>
        public int DeleteCreditBatchEntries(Guid creditBatchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var rowsAffected = connection.Execute("EXEC sp_DeleteCreditBatchEntries @CreditBatchId",
                    new
                    {
                        @CreditBatchId = creditBatchId
                    });

                return rowsAffected;
            }
        }

        /// <summary>
        /// Runs sp_DeleteRefundBatchEntries for one refund batch and returns the reported count.
        /// </summary>
        public int DeleteRefundBatchEntries(Guid refundBatchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var rowsAffected = connection.Execute("EXEC sp_DeleteRefundBatchEntries @RefundBatchId",
                    new
                    {
                        @RefundBatchId = refundBatchId
                    });

                return rowsAffected;
            }
        }

        /// <summary>
        /// Sums the decimal rows of sp_SumWireTransferBatchEntries for one wire transfer batch. An
        /// empty result gives 0.
        /// </summary>
        public decimal FindWireTransferBatchEntriesTotal(Guid wireTransferBatchId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumWireTransferBatchEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumWireTransferBatchEntries @WireTransferBatchId",
                    new
                    {
                        @WireTransferBatchId = wireTransferBatchId
                    });

                if (sumWireTransferBatchEntriesResult != null)
                {
                    total = sumWireTransferBatchEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Runs sp_DeleteWireTransferBatchEntries for the batch and returns the reported count.
        /// </summary>
        public int DeleteWireTransferBatchEntries(Guid wireTransferBatchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var rowsAffected = connection.Execute("EXEC sp_DeleteWireTransferBatchEntries @WireTransferBatchId",
                    new
                    {
                        @WireTransferBatchId = wireTransferBatchId
                    });

                return rowsAffected;
            }
        }

        /// <summary>
        /// Keyed by a reconciliation period id rather than a batch id. The procedure removes the
        /// reconciliation entries tied to that period and the method returns the reported count.
        /// </summary>
        public int DeleteAlternateChannelReconciliationEntries(Guid alternateChannelReconciliationPeriodId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var rowsAffected = connection.Execute("EXEC sp_DeleteAlternateChannelReconciliationEntries @AlternateChannelReconciliationPeriodId",
                    new
                    {
                        @AlternateChannelReconciliationPeriodId = alternateChannelReconciliationPeriodId
                    });

                return rowsAffected;
            }
        }

        /// <summary>
        /// Takes the same credit batch id as DeleteCreditBatchEntries but runs a different
        /// procedure, sp_DeleteCreditBatchDiscrepancies, and returns its reported count.
        /// </summary>
        public int DeleteCreditBatchDiscrepancies(Guid creditBatchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var rowsAffected = connection.Execute("EXEC sp_DeleteCreditBatchDiscrepancies @CreditBatchId",
                    new
                    {
                        @CreditBatchId = creditBatchId
                    });

                return rowsAffected;
            }
        }

        /// <summary>
        /// Runs sp_DeleteJournalReversalBatchEntries for one journal reversal batch and returns the
        /// reported count.
        /// </summary>
        public int DeleteJournalReversalBatchEntries(Guid journalReversalBatchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var rowsAffected = connection.Execute("EXEC sp_DeleteJournalReversalBatchEntries @JournalReversalBatchId",
                    new
                    {
                        @JournalReversalBatchId = journalReversalBatchId
                    });

                return rowsAffected;
            }
        }

        public int DeleteLoanDisbursementBatchEntries(Guid loanDisbursementBatchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var rowsAffected = connection.Execute("EXEC sp_DeleteLoanDisbursementBatchEntries @LoanDisbursementBatchID",
                    new
                    {
                        @LoanDisbursementBatchID = loanDisbursementBatchId
                    });

                return rowsAffected;
            }
        }

        /// <summary>
        /// When interestCapitalizationMonths is greater than 1, it returns 0 without touching the
        /// database. Otherwise it sums the integers from sp_ValidateGracePeriodComputation for the
        /// account and month. For example, 3 returns 0 at once, while 1, 0 or a negative value runs
        /// the query.
        /// </summary>
        public int CheckCapitalization(Guid customerAccountId, int month, int interestCapitalizationMonths, ServiceHeader serviceHeader)
        {
            var total = 0;

            // Callers cannot tell this early zero from a query that ran and summed to zero,
            // because both return the same value.
            if (interestCapitalizationMonths > 1)
            {
                return total;
            }

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Enumerable.Sum over int uses checked arithmetic, so rows whose total passes
                // int.MaxValue raise OverflowException instead of wrapping.
                var validateGracePeriodComputationResult = connection.Query<int>(
                    "EXEC sp_ValidateGracePeriodComputation @CustomerAccountID, @Month",
                    new
                    {
                        @CustomerAccountID = customerAccountId,
                        @Month = month
                    });

                if (validateGracePeriodComputationResult != null)
                {
                    total = validateGracePeriodComputationResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the integers from sp_ValidateIndefiniteChargesComputation for one account, month
        /// name and tariff name. Both strings are passed through the SanitizePatIndexInput
        /// extension before binding, so the procedure receives the transformed text, not the raw
        /// arguments.
        /// </summary>
        public int CheckIndefiniteLoanCharges(Guid customerAccountId, string monthName, string tariffName, ServiceHeader serviceHeader)
        {
            var total = 0;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var validateIndefiniteChargesComputationResult = connection.Query<int>(
                    "EXEC sp_ValidateIndefiniteChargesComputation @CustomerAccountID, @MonthName, @TariffName",
                    new
                    {
                        @CustomerAccountID = customerAccountId,
                        @MonthName = monthName.SanitizePatIndexInput(),
                        @TariffName = tariffName.SanitizePatIndexInput()
                    });

                if (validateIndefiniteChargesComputationResult != null)
                {
                    total = validateIndefiniteChargesComputationResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Runs sp_EndOfYearDividendComputation for one posting period and returns the sum of the
        /// integers it yields, or 0 when it yields none.
        /// </summary>
        public int EndOfYearDividendComputation(Guid postingPeriodId, ServiceHeader serviceHeader)
        {
            var total = 0;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var eofYearDividendComputationResult = connection.Query<int>(
                    "EXEC sp_EndOfYearDividendComputation @PostingPeriodId",
                    new
                    {
                        @PostingPeriodId = postingPeriodId
                    });

                if (eofYearDividendComputationResult != null)
                {
                    total = eofYearDividendComputationResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Returns the account's book balance by summing the decimal rows from
        /// sp_CustomerAccountBalance. Seven values are sent. All of them come from the DTO or the
        /// arguments except the target product id, which may be replaced when type is 3.
        /// </summary>
        public decimal FindCustomerAccountBookBalance(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts, int transactionDateFilter)
        {
            var balance = 0.0m;

            // Starts from the account type's target product. Only the branch below can change it.
            var targetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId;
            // When type is 3 and the DTO has a statement-type product id, that id is sent instead.
            // For example, type 3 with a statement product present sends the statement product.
            // Type 3 without it, or any other type, sends the account type's target product.
            if (type == 3)
            {
                if (customerAccountDTO.CustomerAccountStatementTypeProductId.HasValue)
                    targetProductId = customerAccountDTO.CustomerAccountStatementTypeProductId.Value;
            }

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The seven placeholders are passed by position, and the two literals join into
                // one command. The bool is sent as a SQL bit, and the string splits after a comma,
                // so the join keeps a valid separator.
                var customerAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_CustomerAccountBalance @CustomerAccountID, @Type, @considerMaturityPeriodForInvestmentAccounts, @CutoffDate, " +
                    "@CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode, @TransactionDateFilter",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @Type = type,
                        @considerMaturityPeriodForInvestmentAccounts = considerMaturityPeriodForInvestmentAccounts,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = targetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode,
                        @TransactionDateFilter = transactionDateFilter,
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Archived counterpart of the book balance. It calls sp_CustomerAccountBalanceArchived
        /// with six values, has no transaction date filter, and always sends the account type's
        /// target product without the type-3 substitution.
        /// </summary>
        public decimal FindArchivedCustomerAccountBookBalance(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts)
        {
            var balance = 0.0m;

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var customerAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_CustomerAccountBalanceArchived @CustomerAccountID, @Type, @considerMaturityPeriodForInvestmentAccounts, @CutoffDate, @CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @Type = type,
                        @considerMaturityPeriodForInvestmentAccounts = considerMaturityPeriodForInvestmentAccounts,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Available balance by sp_CustomerAccountBalanceAvailable. It also sends the account's
        /// branch id, and transactionDateFilter is 2 when the caller omits it.
        /// </summary>
        public decimal FindCustomerAccountAvailableBalance(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader, int transactionDateFilter = 2)
        {
            var balance = 0.0m;

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Placeholder order is account, cut-off date, target product, product code,
                // branch, filter. The customerAccountDTO argument must not be null, since its
                // members are read while the parameter object is built.
                var customerAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_CustomerAccountBalanceAvailable @CustomerAccountID, @CutoffDate, @CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode, " +
                    "@CustomerAccountBranchId, @TransactionDateFilter",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode,
                        @CustomerAccountBranchId = customerAccountDTO.BranchId,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Archived available balance. It takes the same account, cut-off and branch values as the
        /// live version, but no transaction date filter, because
        /// sp_CustomerAccountBalanceAvailableArchived takes five values.
        /// </summary>
        public decimal FindArchivedCustomerAccountAvailableBalance(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var balance = 0.0m;

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var customerAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_CustomerAccountBalanceAvailableArchived @CustomerAccountID, @CutoffDate, @CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode, " +
                    "@CustomerAccountBranchId",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode,
                        @CustomerAccountBranchId = customerAccountDTO.BranchId,
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Balance of a reference entity against one chart-of-accounts entry, summed from
        /// sp_ReferenceEntityBalanceAvailable. The EXEC order is reference, cut-off date, chart of
        /// account, which differs from the method's argument order. The string's order is what the
        /// procedure sees.
        /// </summary>
        public decimal FindReferenceEntityAvailableBalance(Guid referenceId, Guid chartOfAccountId, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var referenceEntityBalanceResult = connection.Query<decimal>(
                    "EXEC sp_ReferenceEntityBalanceAvailable @ReferenceID, @CutoffDate, @ChartOfAccountID",
                    new
                    {
                        @ReferenceID = referenceId,
                        @CutoffDate = cutOffDate,
                        @ChartOfAccountID = chartOfAccountId
                    });

                if (referenceEntityBalanceResult != null)
                {
                    balance = referenceEntityBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Archived counterpart with the same three placeholders in the same order, calling
        /// sp_ReferenceEntityBalanceAvailableArchived.
        /// </summary>
        public decimal FindArchivedReferenceEntityAvailableBalance(Guid referenceId, Guid chartOfAccountId, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var referenceEntityBalanceResult = connection.Query<decimal>(
                    "EXEC sp_ReferenceEntityBalanceAvailableArchived @ReferenceID, @CutoffDate, @ChartOfAccountID",
                    new
                    {
                        @ReferenceID = referenceId,
                        @CutoffDate = cutOffDate,
                        @ChartOfAccountID = chartOfAccountId
                    });

                if (referenceEntityBalanceResult != null)
                {
                    balance = referenceEntityBalanceResult.Sum();
                }
            }

            return balance;
        }

        public decimal FindGlAccountBalance(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader, int commandTimeout)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The extra arguments pass no transaction, keep Dapper's buffering on, and set
                // commandTimeout in seconds. The other queries run with the provider's default
                // timeout.
                var glAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_GetGlAccountBalance @ChartOfAccountID, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @ChartOfAccountID = chartOfAccountId,
                        @EndDate = cutOffDate,
                        @TransactionDateFilter = transactionDateFilter
                    }, null, true, commandTimeout);

                if (glAccountBalanceResult != null)
                {
                    balance = glAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Archived GL balance through sp_GetGlAccountBalanceArchived, with the same three values.
        /// It has no timeout argument, so the default command timeout applies.
        /// </summary>
        public decimal FindArchivedGlAccountBalance(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var glAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_GetGlAccountBalanceArchived @ChartOfAccountID, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @ChartOfAccountID = chartOfAccountId,
                        @EndDate = cutOffDate,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (glAccountBalanceResult != null)
                {
                    balance = glAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Overload that narrows the GL balance to one branch. The compiler chooses between
        /// overloads by argument types; here the branch id comes before the chart-of-accounts id.
        /// </summary>
        public decimal FindGlAccountBalance(Guid branchId, Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The branch id is sent first and the chart-of-accounts id second. Swapping the
                // two Guid arguments at a call site still compiles, but it queries the wrong pair.
                var glAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_GetGlAccountBalanceByBranch @BranchID, @ChartOfAccountID, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @BranchID = branchId,
                        @ChartOfAccountID = chartOfAccountId,
                        @EndDate = cutOffDate,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (glAccountBalanceResult != null)
                {
                    balance = glAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Narrows the GL balance to a branch and a posting period, so it takes three Guid
        /// arguments in the order branch, chart of account, posting period. Mixing them up compiles
        /// but returns another account's figure.
        /// </summary>
        public decimal FindGlAccountBalance(Guid branchId, Guid chartOfAccountId, Guid postingPeriodId, DateTime cutOffDate, int transactionDateFilter, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The missing space before @PostingPeriodId is accepted by SQL. The five values
                // reach the procedure in the order written.
                var glAccountBalanceResult = connection.Query<decimal>(
                    "EXEC sp_GetGlAccountBalanceByBranchAndPostingPeriod @BranchID, @ChartOfAccountID,@PostingPeriodId, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @BranchID = branchId,
                        @ChartOfAccountID = chartOfAccountId,
                        @PostingPeriodId = postingPeriodId,
                        @EndDate = cutOffDate,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (glAccountBalanceResult != null)
                {
                    balance = glAccountBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Totals the value of loan cases disbursed for one loan product and branch between two
        /// dates, summing what sp_GetDisbursedLoanCasesValue returns.
        /// </summary>
        public decimal FindDisbursedLoanCasesValue(Guid loanProductId, Guid branchId, DateTime startDate, DateTime endDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The two literals join into one command, and the separating space is at the end
                // of the first. Removing it would run the two placeholders together.
                var disbursedLoanCasesValue = connection.Query<decimal>(
                    "EXEC sp_GetDisbursedLoanCasesValue @LoanProductId, " +
                    "@BranchId, @StartDate, @EndDate",
                    new
                    {
                        @LoanProductId = loanProductId,
                        @BranchId = branchId,
                        @StartDate = startDate,
                        @EndDate = endDate
                    });

                if (disbursedLoanCasesValue != null)
                {
                    balance = disbursedLoanCasesValue.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Sums the decimal rows of sp_ComputeSingleDividend for one customer, giving 0 when none
        /// come back.
        /// </summary>
        public decimal ComputeDividendsPayable(Guid customerId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var total = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var customerDividendResults = connection.Query<decimal>(
                    "EXEC sp_ComputeSingleDividend @CustomerID",
                    new
                    {
                        @CustomerID = customerId
                    });

                if (customerDividendResults != null)
                {
                    total = customerDividendResults.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows of sp_ComputeFixedDepositsPayable for one customer, giving 0 when
        /// none come back.
        /// </summary>
        public decimal ComputeFixedDepositsPayable(Guid customerId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var total = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var customerFixedDepositResults = connection.Query<decimal>(
                    "EXEC sp_ComputeFixedDepositsPayable @CustomerID",
                    new
                    {
                        @CustomerID = customerId
                    });

                if (customerFixedDepositResults != null)
                {
                    total = customerFixedDepositResults.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Returns debit and credit totals plus a count for one chart-of-accounts entry over a date
        /// range. The tuple holds credit in Item1, debit in Item2 and count in Item3, so callers
        /// must read them in that order.
        /// </summary>
        public Tuple<decimal, decimal, int> FindGlAccountStatistics(Guid chartOfAccountId, DateTime startDate, DateTime endDate, int transactionDateFilter, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            var creditAmount = 0.0m;
            var debitAmount = 0.0m;
            var count = 0;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Each row maps onto GLAccountStatisticsBag by column name. Columns without a
                // matching property are ignored, and properties without a matching column keep
                // their defaults.
                var glAccountStatistics = connection.Query<GLAccountStatisticsBag>(
                    "EXEC sp_GetGlTotalDebitsCredits @ChartOfAccountID, @StartDate, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @ChartOfAccountID = chartOfAccountId,
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (glAccountStatistics != null)
                {
                    // The loop overwrites the three locals for every row. With several rows the
                    // last row's values are returned, and with none all three stay zero.
                    foreach (var item in glAccountStatistics)
                    {
                        creditAmount = item.Credit;
                        debitAmount = item.Debit;
                        count = item.Count;
                    }
                }
            }

            return new Tuple<decimal, decimal, int>(creditAmount, debitAmount, count);
        }

        /// <summary>
        /// Returns every standing order the procedure yields for an employer and trigger. The
        /// trigger is passed as an int, and the result is an empty list when nothing matches.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByEmployerAndTrigger(Guid employerId, int trigger, ServiceHeader serviceHeader)
        {
            var standingOrderDTOs = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = connection.Query<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetStandingOrdersByEmployerAndTrigger @EmployerID, @Trigger",
                    new
                    {
                        @EmployerID = employerId,
                        @Trigger = trigger
                    }).ToList();

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        // Schedule_Frequency, Charge_Type and Trigger are cast to int for the DTO.
                        // Every standing-order mapping in this class copies the same fields, so a
                        // field added to StandingOrderDTO must be added to each initializer.
                        var standingOrderDTO = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrderDTOs.Add(standingOrderDTO);
                    }
                }
            }

            return standingOrderDTOs;
        }

        /// <summary>
        /// Paged lookup by employer, product and trigger. pageNumber and pageSize are forwarded
        /// unchanged, so how pages are numbered and ordered is decided by
        /// sp_GetPaginatedStandingOrdersByEmployerProductTrigger.
        /// </summary>
        public List<StandingOrderDTO> FindPaginatedStandingOrdersByEmployerAndProductAndTrigger(Guid employerId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader)
        {
            var standingOrderDTOs = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Five placeholders in the order employer, product, trigger, page number, page
                // size. Reordering the EXEC text would feed page values into the wrong procedure
                // parameters.
                var bulkCopyStandingOrders = connection.Query<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetPaginatedStandingOrdersByEmployerProductTrigger @EmployerID, @ProductID, @Trigger, @PageNumber, @PageSize",
                    new
                    {
                        @EmployerID = employerId,
                        @ProductID = productId,
                        @Trigger = trigger,
                        @PageNumber = pageNumber,
                        @PageSize = pageSize
                    }).ToList();

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        var standingOrderDTO = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrderDTOs.Add(standingOrderDTO);
                    }
                }
            }

            return standingOrderDTOs;
        }

        /// <summary>
        /// Asynchronous twin of the paged employer lookup. It runs the same procedure with the same
        /// five values and the same mapping, and enumerates the awaited rows without ToList.
        /// </summary>
        public async Task<List<StandingOrderDTO>> FindPaginatedStandingOrdersByEmployerAndProductAndTriggerAsync(Guid employerId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader)
        {
            var standingOrders = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = await connection.QueryAsync<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetPaginatedStandingOrdersByEmployerProductTrigger @EmployerID, @ProductID, @Trigger, @PageNumber, @PageSize",
                    new
                    {
                        @EmployerID = employerId,
                        @ProductID = productId,
                        @Trigger = trigger,
                        @PageNumber = pageNumber,
                        @PageSize = pageSize
                    });

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        var tmpStandingOrder = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrders.Add(tmpStandingOrder);
                    }
                }
            }

            return standingOrders;
        }

        /// <summary>
        /// Paged standing orders by credit type, product and trigger. Apart from the leading credit
        /// type id and the procedure it calls, it works like the employer variant.
        /// </summary>
        public List<StandingOrderDTO> FindPaginatedStandingOrdersByCreditTypeAndProductAndTrigger(Guid creditTypeId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader)
        {
            var standingOrderDTOs = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = connection.Query<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetPaginatedStandingOrdersByCreditTypeProductTrigger @CreditTypeID, @ProductID, @Trigger, @PageNumber, @PageSize",
                    new
                    {
                        @CreditTypeID = creditTypeId,
                        @ProductID = productId,
                        @Trigger = trigger,
                        @PageNumber = pageNumber,
                        @PageSize = pageSize
                    }).ToList();

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        var standingOrderDTO = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrderDTOs.Add(standingOrderDTO);
                    }
                }
            }

            return standingOrderDTOs;
        }

        /// <summary>
        /// Asynchronous twin of the paged credit-type lookup. It has the same procedure, parameters
        /// and mapping, and an empty page gives an empty list.
        /// </summary>
        public async Task<List<StandingOrderDTO>> FindPaginatedStandingOrdersByCreditTypeAndProductAndTriggerAsync(Guid creditTypeId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader)
        {
            var standingOrders = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = await connection.QueryAsync<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetPaginatedStandingOrdersByCreditTypeProductTrigger @CreditTypeID, @ProductID, @Trigger, @PageNumber, @PageSize",
                    new
                    {
                        @CreditTypeID = creditTypeId,
                        @ProductID = productId,
                        @Trigger = trigger,
                        @PageNumber = pageNumber,
                        @PageSize = pageSize
                    });

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        var tmpStandingOrder = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrders.Add(tmpStandingOrder);
                    }
                }
            }

            return standingOrders;
        }

        /// <summary>
        /// All standing orders for one customer, product and trigger, with no paging. Every
        /// matching row is buffered and mapped.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByCustomerAndProductAndTrigger(Guid customerId, Guid productId, int trigger, ServiceHeader serviceHeader)
        {
            var standingOrderDTOs = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = connection.Query<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetStandingOrdersByCustomerProductTrigger @CustomerID, @ProductID, @Trigger",
                    new
                    {
                        @CustomerID = customerId,
                        @ProductID = productId,
                        @Trigger = trigger
                    }).ToList();

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        var standingOrderDTO = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrderDTOs.Add(standingOrderDTO);
                    }
                }
            }

            return standingOrderDTOs;
        }

        /// <summary>
        /// Asynchronous twin of the customer lookup. It awaits
        /// sp_GetStandingOrdersByCustomerProductTrigger with the same three values.
        /// </summary>
        public async Task<List<StandingOrderDTO>> FindStandingOrdersByCustomerAndProductAndTriggerAsync(Guid customerId, Guid productId, int trigger, ServiceHeader serviceHeader)
        {
            var standingOrders = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = await connection.QueryAsync<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetStandingOrdersByCustomerProductTrigger @CustomerID, @ProductID, @Trigger",
                    new
                    {
                        @CustomerID = customerId,
                        @ProductID = productId,
                        @Trigger = trigger
                    });

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        var tmpStandingOrder = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrders.Add(tmpStandingOrder);
                    }
                }
            }

            return standingOrders;
        }

        /// <summary>
        /// Paged standing orders by product and trigger with no employer, credit type or customer
        /// filter. This class offers it only in asynchronous form.
        /// </summary>
        public async Task<List<StandingOrderDTO>> FindPaginatedStandingOrdersByProductAndTriggerAsync(Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader)
        {
            var standingOrders = new List<StandingOrderDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = await connection.QueryAsync<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetPaginatedStandingOrdersByProductTrigger @ProductID, @Trigger, @PageNumber, @PageSize",
                    new
                    {
                        @ProductID = productId,
                        @Trigger = trigger,
                        @PageNumber = pageNumber,
                        @PageSize = pageSize
                    });

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        var tmpStandingOrder = new StandingOrderDTO
                        {
                            Id = standingOrder.Id,
                            BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = standingOrder.CreditTypeId,
                            DurationStartDate = standingOrder.Duration_StartDate,
                            DurationEndDate = standingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                            ChargeType = (int)standingOrder.Charge_Type,
                            ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                            ChargePercentage = standingOrder.Charge_Percentage,
                            Trigger = (int)standingOrder.Trigger,
                            Principal = standingOrder.Principal,
                            Interest = standingOrder.Interest,
                            PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                            FuzzyInterest = standingOrder.FuzzyInterest,
                            IsLocked = standingOrder.IsLocked,
                            Remarks = standingOrder.Remarks,
                            Chargeable = standingOrder.Chargeable,
                            CreatedBy = standingOrder.CreatedBy,
                            CreatedDate = standingOrder.CreatedDate
                        };

                        standingOrders.Add(tmpStandingOrder);
                    }
                }
            }

            return standingOrders;
        }

        /// <summary>
        /// Looks up standing orders by a customer's Reference3 value and a trigger. It drops locked
        /// orders after the query, so every DTO it returns has IsLocked false.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByCustomerRerence3AndTrigger(string customerReference3, int trigger, ServiceHeader serviceHeader)
        {
            var standingOrderDTOs = new List<StandingOrderDTO>();

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = connection.Query<StandingOrderBulkCopyDTO>(
                    "EXEC sp_GetStandingOrdersByCustomerReference3 @pReference3, @Trigger",
                    new
                    {
                        @pReference3 = customerReference3,
                        @Trigger = trigger
                    }).ToList();

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var standingOrder in bulkCopyStandingOrders)
                    {
                        // The lock filter runs here in C#, not in the procedure. Locked rows are
                        // still read from the database and then skipped, so the list may be
                        // shorter than the row count.
                        if (!standingOrder.IsLocked)
                        {
                            var standingOrderDTO = new StandingOrderDTO
                            {
                                Id = standingOrder.Id,
                                BenefactorCustomerAccountId = standingOrder.BenefactorCustomerAccountId,
                                BeneficiaryCustomerAccountId = standingOrder.BeneficiaryCustomerAccountId,
                                CreditTypeId = standingOrder.CreditTypeId,
                                DurationStartDate = standingOrder.Duration_StartDate,
                                DurationEndDate = standingOrder.Duration_EndDate,
                                ScheduleRebaseDueDate = standingOrder.Schedule_RebaseDueDate,
                                ScheduleFrequency = (int)standingOrder.Schedule_Frequency,
                                ScheduleUseStartDate = standingOrder.Schedule_UseStartDate,
                                ChargeType = (int)standingOrder.Charge_Type,
                                ChargeFixedAmount = standingOrder.Charge_FixedAmount,
                                ChargePercentage = standingOrder.Charge_Percentage,
                                Trigger = (int)standingOrder.Trigger,
                                Principal = standingOrder.Principal,
                                Interest = standingOrder.Interest,
                                PaymentPerPeriod = standingOrder.PaymentPerPeriod,
                                FuzzyPaymentPerPeriod = standingOrder.FuzzyPaymentPerPeriod,
                                FuzzyPrincipal = standingOrder.FuzzyPrincipal,
                                FuzzyInterest = standingOrder.FuzzyInterest,
                                IsLocked = standingOrder.IsLocked,
                                Remarks = standingOrder.Remarks,
                                Chargeable = standingOrder.Chargeable,
                                CreatedBy = standingOrder.CreatedBy,
                                CreatedDate = standingOrder.CreatedDate
                            };

                            standingOrderDTOs.Add(standingOrderDTO);
                        }
                    }
                }
            }

            return standingOrderDTOs;
        }

        /// <summary>
        /// Finds the standing order linking a benefactor account to a beneficiary account for one
        /// trigger. It returns the first row mapped to a DTO, or null when none exists.
        /// </summary>
        public StandingOrderDTO FindStandingOrder(Guid benefactorCustomerAccountId,
            Guid beneficiaryCustomerAccountId, int trigger, ServiceHeader serviceHeader)
        {
            StandingOrderDTO standingOrder = null;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyStandingOrders = connection.Query<StandingOrderBulkCopyDTO>(
                    "EXEC sp_FindStandingOrder @pBenefactorCustomerAccountId, @pBeneficiaryCustomerAccountId, @pTrigger",
                    new
                    {
                        @pBenefactorCustomerAccountId = benefactorCustomerAccountId,
                        @pBeneficiaryCustomerAccountId = beneficiaryCustomerAccountId,
                        @pTrigger = trigger
                    }).ToList();

                if (bulkCopyStandingOrders != null)
                {
                    foreach (var bulkStandingOrder in bulkCopyStandingOrders)
                    {
                        standingOrder = new StandingOrderDTO
                        {
                            Id = bulkStandingOrder.Id,
                            BenefactorCustomerAccountId = bulkStandingOrder.BenefactorCustomerAccountId,
                            BeneficiaryCustomerAccountId = bulkStandingOrder.BeneficiaryCustomerAccountId,
                            CreditTypeId = bulkStandingOrder.CreditTypeId,
                            DurationStartDate = bulkStandingOrder.Duration_StartDate,
                            DurationEndDate = bulkStandingOrder.Duration_EndDate,
                            ScheduleRebaseDueDate = bulkStandingOrder.Schedule_RebaseDueDate,
                            ScheduleFrequency = (int)bulkStandingOrder.Schedule_Frequency,
                            ScheduleUseStartDate = bulkStandingOrder.Schedule_UseStartDate,
                            ChargeType = (int)bulkStandingOrder.Charge_Type,
                            ChargeFixedAmount = bulkStandingOrder.Charge_FixedAmount,
                            ChargePercentage = bulkStandingOrder.Charge_Percentage,
                            Trigger = (int)bulkStandingOrder.Trigger,
                            Principal = bulkStandingOrder.Principal,
                            Interest = bulkStandingOrder.Interest,
                            PaymentPerPeriod = bulkStandingOrder.PaymentPerPeriod,
                            FuzzyPaymentPerPeriod = bulkStandingOrder.FuzzyPaymentPerPeriod,
                            FuzzyPrincipal = bulkStandingOrder.FuzzyPrincipal,
                            FuzzyInterest = bulkStandingOrder.FuzzyInterest,
                            IsLocked = bulkStandingOrder.IsLocked,
                            Remarks = bulkStandingOrder.Remarks,
                            Chargeable = bulkStandingOrder.Chargeable,
                            CreatedBy = bulkStandingOrder.CreatedBy,
                            CreatedDate = bulkStandingOrder.CreatedDate
                        };
                        // If the procedure returns several orders for the same pair and trigger,
                        // only the first one in its row order is returned.
                        break;
                    }
                }
            }

            return standingOrder;
        }

        /// <summary>
        /// Maps rows from sp_GetLastCreditBatchEntry directly onto CreditBatchEntryDTO by column
        /// name, with no bulk-copy type in between. The first row is returned, so which entry
        /// counts as last is set by the procedure's ordering.
        /// </summary>
        public CreditBatchEntryDTO FindLastCreditBatchEntryByCustomerAccountId(Guid customerAccountId, int creditBatchType,
            ServiceHeader serviceHeader)
        {
            CreditBatchEntryDTO creditBatchEntryDTO = null;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var creditBatchEntries = connection.Query<CreditBatchEntryDTO>(
                    "EXEC sp_GetLastCreditBatchEntry @CustomerAccountID, @Type",
                    new
                    {
                        @CustomerAccountID = customerAccountId,
                        @Type = creditBatchType
                    });
                if (creditBatchEntries != null)
                {
                    // An empty result leaves creditBatchEntryDTO as null, and that null is
                    // returned to the caller.
                    foreach (var item in creditBatchEntries)
                    {
                        creditBatchEntryDTO = item;
                        break;
                    }
                }
            }

            return creditBatchEntryDTO;
        }

        /// <summary>
        /// Runs sp_GetMonthlyAbility, whose name differs from the method's, and maps the first row
        /// straight onto LoanCaseDTO by column name. DTO properties with no matching column keep
        /// their defaults, and no row gives null.
        /// </summary>
        public LoanCaseDTO FindLastLoanCaseByCustomerId(Guid customerId, Guid loanProductId,
            ServiceHeader serviceHeader)
        {
            LoanCaseDTO loanCaseDTO = null;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var loanCases = connection.Query<LoanCaseDTO>(
                    "EXEC sp_GetMonthlyAbility @CustomerID, @LoanProductID",
                    new
                    {
                        @CustomerID = customerId,
                        @LoanProductID = loanProductId
                    });
                if (loanCases != null)
                {
                    foreach (var item in loanCases)
                    {
                        loanCaseDTO = item;
                        break;
                    }
                }
            }

            return loanCaseDTO;
        }

        /// <summary>
        /// Copies every item of list into tableName through SqlBulkCopy, using an in-memory
        /// DataTable built from T's properties. SqlBulkCopy manages its own connection from the
        /// connection string. FireTriggers makes insert triggers on the destination run, which bulk
        /// copy skips otherwise. On failure the exception propagates rather than producing false.
        /// </summary>
        public bool BulkInsert<T>(string tableName, IList<T> list, ServiceHeader serviceHeader)
        {
            var success = false;

            using (var sbc = new SqlBulkCopy(_configurationService.GetConnectionString(serviceHeader), SqlBulkCopyOptions.FireTriggers))
            {
                // The whole copy may run for up to 300 seconds before timing out. Rows are sent in
                // batches of 5000, so 12,000 items travel as batches of 5000, 5000 and 2000.
                sbc.BulkCopyTimeout = 300;
                sbc.BatchSize = 5000;
                // The name is used as given, so tableName must name an existing table. It is not
                // quoted or checked here.
                sbc.DestinationTableName = tableName;

                var dataTable = new DataTable();
                // Only properties whose type sits directly in the System namespace become columns,
                // such as string, Guid, DateTime, decimal and Nullable<T>. Properties of DTO,
                // collection or custom enum types are left out of the copy. Each remaining
                // property name must match a column name in the destination table, because the
                // mappings pair them by name (case-sensitively; the tables' column names are lower case).
                var properties = TypeDescriptor.GetProperties(typeof(T))
                    .Cast<PropertyDescriptor>()
                    .Where(propertyInfo =>
                        propertyInfo.PropertyType.Namespace.Equals("System"))
                    .ToArray();

                // Columns are added in the same order as the properties array. That shared order
                // is what lets values[i] below land in column i.
                foreach (var propertyInfo in properties)
                {
                    sbc.ColumnMappings.Add(propertyInfo.Name, propertyInfo.Name.ToLowerInvariant());
                    // DataColumn cannot hold a Nullable<T> type, so a property such as DateTime?
                    // gets a DateTime column. Non-nullable types pass through unchanged.
                    dataTable.Columns.Add(propertyInfo.Name, Nullable.GetUnderlyingType(propertyInfo.PropertyType) ??
                                                              propertyInfo.PropertyType);
                }

                // One array, sized to the property count, is refilled for each item before its row
                // is added.
                var values = new object[properties.Length];
                foreach (var item in list)
                {
                    for (var i = 0; i < values.Length; i++)
                    {
                        // Each value is read through the PropertyDescriptor in property order. An
                        // empty list still produces a table with columns and no rows, and
                        // WriteToServer is still called.
                        values[i] = properties[i].GetValue(item);
                    }

                    dataTable.Rows.Add(values);
                }

                // Runs synchronously until every batch has been sent or an error is thrown.
                // success is set only after it returns.
                sbc.WriteToServer(dataTable);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Returns the first value from sp_CheckCustomerAccountLastWithdrawalDate, or null. Dapper
        /// maps a NULL column to null for DateTime?, so "no row" and "a row holding NULL" both come
        /// back as null.
        /// </summary>
        public DateTime? CheckCustomerAccountLastWithdrawalDate(Guid customerAccountId,
            ServiceHeader serviceHeader)
        {
            DateTime? validateCustomerAccountLastWithdrawalDate = null;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sqlScriptResult = connection.Query<DateTime?>(
                    "EXEC sp_CheckCustomerAccountLastWithdrawalDate @CustomerAccountID",
                    new
                    {
                        @CustomerAccountID = customerAccountId
                    });

                if (sqlScriptResult != null)
                {
                    foreach (var item in sqlScriptResult)
                    {
                        validateCustomerAccountLastWithdrawalDate = item;
                        break;
                    }
                }
            }

            return validateCustomerAccountLastWithdrawalDate;
        }

        /// <summary>
        /// Asynchronous book balance. Unlike the synchronous version it sends six values, with no
        /// transaction date filter and no type-3 statement-product substitution.
        /// considerMaturityPeriodForInvestmentAccounts defaults to false.
        /// </summary>
        public async Task<decimal> FindCustomerAccountBookBalanceAsync(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts = false)
        {
            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var balance = 0.0m;

                // The awaited rows are summed inside the using block, so the connection stays
                // alive until the total is computed and returned.
                var customerAccountBalanceResult = await connection.QueryAsync<decimal>(
                    "EXEC sp_CustomerAccountBalance @CustomerAccountID, @Type, @considerMaturityPeriodForInvestmentAccounts, @CutoffDate, " +
                    "@CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @Type = type,
                        @considerMaturityPeriodForInvestmentAccounts = considerMaturityPeriodForInvestmentAccounts,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode,
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }

                return balance;
            }
        }

        /// <summary>
        /// Asynchronous archived book balance, sending the same six values as
        /// sp_CustomerAccountBalanceArchived takes in the synchronous archived method.
        /// </summary>
        public async Task<decimal> FindArchivedCustomerAccountBookBalanceAsync(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts = false)
        {
            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var balance = 0.0m;

                var customerAccountBalanceResult = await connection.QueryAsync<decimal>(
                    "EXEC sp_CustomerAccountBalanceArchived @CustomerAccountID, @Type, @considerMaturityPeriodForInvestmentAccounts, @CutoffDate, " +
                    "@CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @Type = type,
                        @considerMaturityPeriodForInvestmentAccounts = considerMaturityPeriodForInvestmentAccounts,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode,
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }

                return balance;
            }
        }

        /// <summary>
        /// Asynchronous available balance. It sends five values with no transaction date filter,
        /// unlike the synchronous version, which defaults that filter to 2.
        /// </summary>
        public async Task<decimal> FindCustomerAccountAvailableBalanceAsync(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var balance = 0.0m;

                var customerAccountBalanceResult = await connection.QueryAsync<decimal>(
                    "EXEC sp_CustomerAccountBalanceAvailable @CustomerAccountID, @CutoffDate, @CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode, " +
                    "@CustomerAccountBranchId",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode,
                        @CustomerAccountBranchId = customerAccountDTO.BranchId,
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }

                return balance;
            }
        }

        /// <summary>
        /// Asynchronous archived available balance, sending the same five values as its synchronous
        /// counterpart.
        /// </summary>
        public async Task<decimal> FindArchivedCustomerAccountAvailableBalanceAsync(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var balance = 0.0m;

                var customerAccountBalanceResult = await connection.QueryAsync<decimal>(
                    "EXEC sp_CustomerAccountBalanceAvailableArchived @CustomerAccountID, @CutoffDate, @CustomerAccountType_TargetProductId, @CustomerAccountType_ProductCode, " +
                    "@CustomerAccountBranchId",
                    new
                    {
                        @CustomerAccountID = customerAccountDTO.Id,
                        @CutoffDate = cutOffDate,
                        @CustomerAccountType_TargetProductId = customerAccountDTO.CustomerAccountTypeTargetProductId,
                        @CustomerAccountType_ProductCode = customerAccountDTO.CustomerAccountTypeProductCode,
                        @CustomerAccountBranchId = customerAccountDTO.BranchId,
                    });

                if (customerAccountBalanceResult != null)
                {
                    balance = customerAccountBalanceResult.Sum();
                }

                return balance;
            }
        }

        /// <summary>
        /// Asynchronous GL balance for one chart-of-accounts entry. It takes a transaction date
        /// filter but no timeout, so the default command timeout applies.
        /// </summary>
        public async Task<decimal> FindGlAccountBalanceAsync(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader)
        {
            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var balance = 0.0m;

                var glAccountBalanceResult = await connection.QueryAsync<decimal>(
                    "EXEC sp_GetGlAccountBalance @ChartOfAccountID, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @ChartOfAccountID = chartOfAccountId,
                        @EndDate = cutOffDate,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (glAccountBalanceResult != null)
                {
                    balance = glAccountBalanceResult.Sum();
                }

                return balance;
            }
        }

        /// <summary>
        /// Asynchronous archived GL balance, calling sp_GetGlAccountBalanceArchived with the
        /// chart-of-accounts id, cut-off date and filter.
        /// </summary>
        public async Task<decimal> FindArchivedGlAccountBalanceAsync(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader)
        {
            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var balance = 0.0m;

                var glAccountBalanceResult = await connection.QueryAsync<decimal>(
                    "EXEC sp_GetGlAccountBalanceArchived @ChartOfAccountID, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @ChartOfAccountID = chartOfAccountId,
                        @EndDate = cutOffDate,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (glAccountBalanceResult != null)
                {
                    balance = glAccountBalanceResult.Sum();
                }

                return balance;
            }
        }

        /// <summary>
        /// Asynchronous branch overload of the GL balance. As in the synchronous one, the branch id
        /// comes first and swapping the two Guid arguments still compiles.
        /// </summary>
        public async Task<decimal> FindGlAccountBalanceAsync(Guid branchId, Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader)
        {
            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var balance = 0.0m;

                var glAccountBalanceResult = await connection.QueryAsync<decimal>(
                    "EXEC sp_GetGlAccountBalanceByBranch @BranchID, @ChartOfAccountID, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @BranchID = branchId,
                        @ChartOfAccountID = chartOfAccountId,
                        @EndDate = cutOffDate,
                        @TransactionDateFilter = transactionDateFilter
                    });

                if (glAccountBalanceResult != null)
                {
                    balance = glAccountBalanceResult.Sum();
                }

                return balance;
            }
        }

        public List<GeneralLegderAccountClosingBalance> FindGlAccountClosingBalances(PostingPeriodDTO postingPeriodDTO, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Rows map onto GeneralLegderAccountClosingBalance by column name. The type name
                // is spelled that way, and the spelling must be kept where it is referenced.
                var closingBalanceResults = connection.Query<GeneralLegderAccountClosingBalance>(
                    "exec sp_GetPostingPeriodGlAccountClosingBalances @EndDate",
                    new
                    {
                        @EndDate = postingPeriodDTO.DurationEndDate
                    });

                if (closingBalanceResults != null)
                    return closingBalanceResults.ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns the first row of sp_SuperSaver for a customer and product, mapped by column name
        /// onto SuperSaverInterestDTO, or null when none comes back.
        /// </summary>
        public SuperSaverInterestDTO FindCustomerSuperSaverPayable(Guid customerId, Guid productId, ServiceHeader serviceHeader)
        {
            SuperSaverInterestDTO superSaverInterestWrapper = null;

            using (IDbConnection connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var superSaverInterestResult = connection.Query<SuperSaverInterestDTO>(
                    "exec sp_SuperSaver @CustomerId, @ProductId",
                    new
                    {
                        @CustomerId = customerId,
                        @ProductId = productId
                    });

                if (superSaverInterestResult != null)
                {
                    foreach (var item  in superSaverInterestResult)
                    {
                        superSaverInterestWrapper = item;
                        break;
                    }
                }
            }

            return superSaverInterestWrapper;
        }

        /// <summary>
        /// Sums the decimal rows sp_SumJournalVoucherEntries returns for one journal voucher,
        /// giving 0 when there are none.
        /// </summary>
        public decimal FindJournalVoucherEntriesTotal(Guid journalVoucherId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumJournalVoucherEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumJournalVoucherEntries @JournalVoucherId",
                    new
                    {
                        @JournalVoucherId = journalVoucherId
                    });

                if (sumJournalVoucherEntriesResult != null)
                {
                    total = sumJournalVoucherEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows of sp_SumGeneralLedgerEntries for one general ledger id, giving 0
        /// when there are none.
        /// </summary>
        public decimal FindGeneralLedgerEntriesTotal(Guid generalLedgerId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumGeneralLedgerEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumGeneralLedgerEntries @GeneralLedgerId",
                    new
                    {
                        @GeneralLedgerId = generalLedgerId
                    });

                if (sumGeneralLedgerEntriesResult != null)
                {
                    total = sumGeneralLedgerEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows of sp_SumExpensePayableEntries for one expense payable, giving 0
        /// when there are none.
        /// </summary>
        public decimal FindExpensePayableEntriesTotal(Guid expensePayableId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumExpensePayableEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumExpensePayableEntries @ExpensePayableId",
                    new
                    {
                        @ExpensePayableId = expensePayableId
                    });

                if (sumExpensePayableEntriesResult != null)
                {
                    total = sumExpensePayableEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the rows of sp_GetAggregatedTemplateBalance for a computation tag. It sends a
        /// cut-off date, a start and end date, and a filter, and lets the caller set the command
        /// timeout in seconds.
        /// </summary>
        public decimal FindAggregatedTemplateBalance(string valueComputationTag, DateTime cutOffDate, DateTime startDate,
         DateTime endDate, int transactionDateFilter, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader, int commandTimeout)
        {
            var balance = 0.0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // The five values are passed by position in the order tag, cut-off, start, end,
                // filter. The trailing Dapper arguments mean no transaction, buffered results and
                // the given timeout.
                var aggregatedBalanceResult = connection.Query<decimal>(
                    "EXEC sp_GetAggregatedTemplateBalance @ValueComputationTag, @CutOffDate, @StartDate, @EndDate, @TransactionDateFilter",
                    new
                    {
                        @ValueComputationTag = valueComputationTag,
                        @CutOffDate = cutOffDate,
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @TransactionDateFilter = transactionDateFilter
                    }, null, true, commandTimeout);

                if (aggregatedBalanceResult != null)
                {
                    balance = aggregatedBalanceResult.Sum();
                }
            }

            return balance;
        }

        /// <summary>
        /// Sums the decimal rows sp_SumReportSpoolEntryConstituents returns for one report spool
        /// entry, giving 0 when there are none.
        /// </summary>
        public decimal FindReportSpoolEntryConstituentsTotal(Guid reportSpoolEntryId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumReportSpoolEntryConstituentsResult = connection.Query<decimal>(
                    "EXEC sp_SumReportSpoolEntryConstituents @ReportSpoolEntryId",
                    new
                    {
                        @ReportSpoolEntryId = reportSpoolEntryId
                    });

                if (sumReportSpoolEntryConstituentsResult != null)
                {
                    total = sumReportSpoolEntryConstituentsResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows of sp_SumInterAccountTransferBatchEntries for one inter-account
        /// transfer batch.
        /// </summary>
        public decimal FindInterAccountTransferBatchEntriesTotal(Guid interAccountTransferBatchId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumInterAccountTransferBatchEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumInterAccountTransferBatchEntries @InterAccountTransferBatchId",
                    new
                    {
                        @InterAccountTransferBatchId = interAccountTransferBatchId
                    });

                if (sumInterAccountTransferBatchEntriesResult != null)
                {
                    total = sumInterAccountTransferBatchEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows of sp_SumBankToBankRequestEntries for one bank-to-bank request.
        /// </summary>
        public decimal FindBankToBankRequestEntriesTotal(Guid bankToBankRequestId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumBankToBankRequestEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumBankToBankRequestEntries @BankToBankRequestId",
                    new
                    {
                        @BankToBankRequestId = bankToBankRequestId
                    });

                if (sumBankToBankRequestEntriesResult != null)
                {
                    total = sumBankToBankRequestEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows of sp_SumPayToFosaEventEntries for one event id, giving 0 when
        /// there are none.
        /// </summary>
        public decimal FindPayToFosaEventEntriesTotal(Guid payToFosaEventId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumPayToFosaEventEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumPayToFosaEventEntries @PayToFosaEventId",
                    new
                    {
                        @PayToFosaEventId = payToFosaEventId
                    });

                if (sumPayToFosaEventEntriesResult != null)
                {
                    total = sumPayToFosaEventEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the decimal rows of sp_SumMobileToBankRequestEntries for one mobile-to-bank
        /// request.
        /// </summary>
        public decimal FindMobileToBankRequestEntriesTotal(Guid mobileToBankRequestId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumMobileToBankRequestEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumMobileToBankRequestEntries @MobileToBankRequestId",
                    new
                    {
                        @MobileToBankRequestId = mobileToBankRequestId
                    });

                if (sumMobileToBankRequestEntriesResult != null)
                {
                    total = sumMobileToBankRequestEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Keyed by a bank reconciliation period id. It sums what
        /// sp_SumReconciledBankReconciliationEntries returns for that period.
        /// </summary>
        public decimal FindBankReconciliationEntriesTotal(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader)
        {
            var total = 0m;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var sumReconciledBankReconciliationEntriesResult = connection.Query<decimal>(
                    "EXEC sp_SumReconciledBankReconciliationEntries @BankReconciliationPeriodId",
                    new
                    {
                        @BankReconciliationPeriodId = bankReconciliationPeriodId
                    });

                if (sumReconciledBankReconciliationEntriesResult != null)
                {
                    total = sumReconciledBankReconciliationEntriesResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Reads sp_EvaluateLoaneeIncome for a customer and loan product. It returns a new wrapper
        /// built from the first row, or null when no row comes back.
        /// </summary>
        public LoaneeIncomeAssessmentWrapper EvaluateLoaneeIncome(Guid customerId, Guid loanProductId,
            ServiceHeader serviceHeader)
        {
            LoaneeIncomeAssessmentWrapper loaneeIncomeAssessmentWrapper = null;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var loaneeIncomeAssessments = connection.Query<LoaneeIncomeAssessmentWrapper>(
                    "EXEC sp_EvaluateLoaneeIncome @CustomerId, @LoanProductId",
                    new
                    {
                        @CustomerId = customerId,
                        @LoanProductId = loanProductId
                    });
                if (loaneeIncomeAssessments != null)
                {
                    foreach (var item in loaneeIncomeAssessments)
                    {
                        // Only Average and ConsecutiveCount are carried into the new wrapper. Any
                        // other wrapper property that Dapper filled from the row is left behind.
                        loaneeIncomeAssessmentWrapper = new LoaneeIncomeAssessmentWrapper
                        {
                            Average = item.Average,
                            ConsecutiveCount = item.ConsecutiveCount
                        };
                        break;
                    }
                }
            }

            return loaneeIncomeAssessmentWrapper;
        }

        /// <summary>
        /// Paged customer accounts by employer and product. pageNumber and pageSize are forwarded
        /// unchanged, and each row is mapped with the same ten fields as the other account lists.
        /// </summary>
        public List<CustomerAccountDTO> FindPaginatedCustomerAccountsByEmployerAndProduct(Guid employerId, Guid productId, int pageNumber, int pageSize, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_GetPaginatedCustomerAccountsByEmployerAndProduct @EmployerID, @ProductID, @PageNumber, @PageSize",
                    new
                    {
                        @EmployerID = employerId,
                        @ProductID = productId,
                        @PageNumber = pageNumber,
                        @PageSize = pageSize
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Every account a customer holds on one product, with no paging. An empty list means the
        /// procedure found none.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsByCustomerAndProduct(Guid customerId, Guid productId, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_GetCustomerAccountsByCustomerAndProduct @CustomerID, @ProductID",
                    new
                    {
                        @CustomerID = customerId,
                        @ProductID = productId
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Accounts by credit type and product, with no paging and the same ten-field mapping.
        /// </summary>
        public List<CustomerAccountDTO> FindCustomerAccountsByCreditTypeAndProduct(Guid creditTypeId, Guid productId, ServiceHeader serviceHeader)
        {
            var customerAccounts = new List<CustomerAccountDTO>();

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bulkCopyCustomerAccounts = connection.Query<CustomerAccountBulkCopyDTO>(
                    "EXEC sp_GetCustomerAccountsByCreditTypeAndProduct @CreditTypeID, @ProductID",
                    new
                    {
                        @CreditTypeID = creditTypeId,
                        @ProductID = productId
                    }).ToList();

                if (bulkCopyCustomerAccounts != null)
                {
                    foreach (var customerAccountBulkCopy in bulkCopyCustomerAccounts)
                    {
                        var customerAccount = new CustomerAccountDTO
                        {
                            Id = customerAccountBulkCopy.Id,
                            CustomerId = customerAccountBulkCopy.CustomerId,
                            BranchId = customerAccountBulkCopy.BranchId,
                            CustomerAccountTypeProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            CustomerAccountTypeTargetProductId = customerAccountBulkCopy.CustomerAccountType_TargetProductId,
                            CustomerAccountTypeTargetProductCode = (int)customerAccountBulkCopy.CustomerAccountType_ProductCode,
                            Remarks = customerAccountBulkCopy.Remarks,
                            Status = (int)customerAccountBulkCopy.Status,
                            CreatedBy = customerAccountBulkCopy.CreatedBy,
                            CreatedDate = customerAccountBulkCopy.CreatedDate
                        };
                        customerAccounts.Add(customerAccount);
                    }
                }
            }

            return customerAccounts;
        }

        /// <summary>
        /// Daily morgue admission summary rows between two dates, returned as a list that may be
        /// empty.
        /// </summary>
        public async Task<List<MorguePatientAdmissionSummaryDTO>> FindMorguePatientAdmissionDailySummaryStatisticsAsync(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var morguePatientAdmissionSummaryResults = await connection.QueryAsync<MorguePatientAdmissionSummaryDTO>(
                    "exec sp_MorguePatientAdmissionDailySummary @StartDate, @EndDate",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate
                    });

                if (morguePatientAdmissionSummaryResults != null)
                    return morguePatientAdmissionSummaryResults.ToList();
            }
            return null;
        }

        /// <summary>
        /// Monthly counterpart of the daily admission summary. It takes the same two dates and
        /// calls sp_MorguePatientAdmissionMonthlySummary.
        /// </summary>
        public async Task<List<MorguePatientAdmissionSummaryDTO>> FindMorguePatientAdmissionMonthlySummaryStatisticsAsync(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var morguePatientAdmissionSummaryResults = await connection.QueryAsync<MorguePatientAdmissionSummaryDTO>(
                    "exec sp_MorguePatientAdmissionMonthlySummary @StartDate, @EndDate",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate
                    });

                if (morguePatientAdmissionSummaryResults != null)
                    return morguePatientAdmissionSummaryResults.ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns the first row of sp_BedOccupancyStatistics, or a new BedOccupancySummaryDTO with
        /// default values when there is none. Callers therefore get an object, not null.
        /// </summary>
        public async Task<BedOccupancySummaryDTO> FindBedOccupancyStatisticsAsync(ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bedOccupancySummaryResults = await connection.QueryAsync<BedOccupancySummaryDTO>(
                    "exec sp_BedOccupancyStatistics",
                    serviceHeader);

                if (bedOccupancySummaryResults != null)
                    if (bedOccupancySummaryResults.Any())
                        return bedOccupancySummaryResults.FirstOrDefault();
            }
            return new BedOccupancySummaryDTO();
        }

        /// <summary>
        /// Reads rows into AlternateChannelQueryableDTO and converts them with the
        /// ProjectedAsCollection extension. It returns null, not an empty list, when no channel
        /// matches the reference and type.
        /// </summary>
        public async Task<List<AlternateChannelDTO>> FindAlternateChannelsByReferenceAndTypeAsync(string reference, int type, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var alternateChannelQueryableDTO = await connection.QueryAsync<AlternateChannelQueryableDTO>(
                    "EXEC sp_FindAlternateChannelsByReferenceAndType @Reference, @Type",
                    new
                    {
                        @Reference = reference,
                        @Type = type
                    });

                if (alternateChannelQueryableDTO != null)
                    if (alternateChannelQueryableDTO.Any())
                        return alternateChannelQueryableDTO.ProjectedAsCollection<AlternateChannelDTO>();

                return null;
            }
        }

        /// <summary>
        /// Returns the first string from sp_FindPaycodeAccountNumberByCustomerId, or string.Empty
        /// when no row comes back. Callers test for an empty string rather than null.
        /// </summary>
        public async Task<string> FindPaycodeAccountNumberByCustomerIdAsync(Guid customerId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var response = await connection.QueryAsync<string>(
                    "EXEC sp_FindPaycodeAccountNumberByCustomerId @CustomerID",
                    new
                    {
                        @CustomerID = customerId
                    });

                if (response != null)
                    if (response.Any())
                        return response.FirstOrDefault();

                return string.Empty;
            }
        }

        public CreditScoreWrapper FindCreditScore(Guid customerId, Guid mobileLoanId,
           ServiceHeader serviceHeader)
        {
            CreditScoreWrapper creditScoreWrapper = null;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var creditScoreFosaProductResults = connection.Query<CreditScoreWrapper>(
                    "EXEC sp_CreditScoreFosaProducts @CustomerID, @ProductID",
                    new
                    {
                        @CustomerID = customerId,
                        @ProductID = mobileLoanId
                    });

                if (creditScoreFosaProductResults != null)
                {
                    foreach (var item in creditScoreFosaProductResults)
                    {
                        // Only these five properties are copied. Any other value Dapper read from
                        // the row is not kept in the returned wrapper.
                        creditScoreWrapper = new CreditScoreWrapper
                        {
                            AmountQualified = item.AmountQualified,
                            Remarks = item.Remarks,
                            MinimumGuarantors = item.MinimumGuarantors,
                            AverageNetSalary = item.AverageNetSalary,
                            ReturnBookBalanceValue = item.ReturnBookBalanceValue
                        };
                        break;
                    }
                }
            }

            return creditScoreWrapper;
        }

        /// <summary>
        /// Dividend slips for one customer. Unlike the dashboard methods below, it returns null
        /// instead of an empty list when nothing comes back.
        /// </summary>
        public async Task<List<DividendSlipDTO>> FindDividendSlipsAsync(Guid customerId,
               ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var dividendSlipResults = await connection.QueryAsync<DividendSlipDTO>(
                    "EXEC sp_DividendSlip @CustomerID",
                    new
                    {
                        @CustomerID = customerId
                    });

                return dividendSlipResults != null && dividendSlipResults.Any() ? dividendSlipResults.ToList() : null;
            }
        }

        public async Task<List<CRBIndividualConsumerEmployerAccountWrapper>> FindCRBIndividualConsumerEmployerAccountInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var consumerInfo = await connection.QueryAsync<CRBIndividualConsumerEmployerAccountWrapper>(
                    "EXEC sp_CRBIndividualConsumerEmployerAccountInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                // Any checks whether at least one row exists. ToList then gives callers a list
                // they can index and count.
                return consumerInfo != null && consumerInfo.Any() ? consumerInfo.ToList() : null;
            }
        }

        /// <summary>
        /// CRB non-individual consumer accounts up to cutOffDate, following the same
        /// null-when-empty rule as the other CRB lookups.
        /// </summary>
        public async Task<List<CRBNonIndividualConsumerAccountWrapper>> FindCRBNonIndividualConsumerAccountInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var nonIndividualResult = await connection.QueryAsync<CRBNonIndividualConsumerAccountWrapper>(
                    "EXEC sp_CRBNonIndividualConsumerAccountInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return nonIndividualResult != null && nonIndividualResult.Any() ? nonIndividualResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB credit application rows up to cutOffDate; null when
        /// sp_CRBCreditApplicationInformation returns nothing.
        /// </summary>
        public async Task<List<CRBCreditApplicationWrapper>> FindCRBCreditApplicationInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var creditApplicationResult = await connection.QueryAsync<CRBCreditApplicationWrapper>(
                    "EXEC sp_CRBCreditApplicationInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return creditApplicationResult != null && creditApplicationResult.Any() ? creditApplicationResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB collateral register rows up to cutOffDate; null when empty.
        /// </summary>
        public async Task<List<CRBCollateralRegisterWrapper>> FindCRBCollateralRegisterInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var collateralRegisterResult = await connection.QueryAsync<CRBCollateralRegisterWrapper>(
                    "EXEC sp_CRBCollateralRegisterInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return collateralRegisterResult != null && collateralRegisterResult.Any() ? collateralRegisterResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB stakeholder rows up to cutOffDate, mapped onto CRBStakeholderInformationWrapper by
        /// column name; null when empty.
        /// </summary>
        public async Task<List<CRBStakeholderInformationWrapper>> FindCRBStakeholderInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var stakeHolderInformationResult = await connection.QueryAsync<CRBStakeholderInformationWrapper>(
                    "EXEC sp_CRBStakeholderInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return stakeHolderInformationResult != null && stakeHolderInformationResult.Any() ? stakeHolderInformationResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB guarantor rows up to cutOffDate; null when sp_CRBGuarantorInformation yields
        /// nothing.
        /// </summary>
        public async Task<List<CRBGuarantorInformationWrapper>> FindCRBGuarantorInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var guarantorInformationResult = await connection.QueryAsync<CRBGuarantorInformationWrapper>(
                    "EXEC sp_CRBGuarantorInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return guarantorInformationResult != null && guarantorInformationResult.Any() ? guarantorInformationResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB bounced cheque rows up to cutOffDate; null when empty.
        /// </summary>
        public async Task<List<CRBBouncedChequeWrapper>> FindCRBBouncedChequeInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var bouncedChequeInformationResult = await connection.QueryAsync<CRBBouncedChequeWrapper>(
                    "EXEC sp_CRBBouncedChequeInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return bouncedChequeInformationResult != null && bouncedChequeInformationResult.Any() ? bouncedChequeInformationResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB fraudulent activity rows up to cutOffDate; null when empty.
        /// </summary>
        public async Task<List<CRBFraudulentActivityWrapper>> FindCRBFraudulentActivityInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var fraudulentActivityInformationResult = await connection.QueryAsync<CRBFraudulentActivityWrapper>(
                    "EXEC sp_CRBFraudulentActivityInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return fraudulentActivityInformationResult != null && fraudulentActivityInformationResult.Any() ? fraudulentActivityInformationResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB group guarantee rows up to cutOffDate; null when sp_CRBGroupGuaranteeInformation
        /// yields nothing.
        /// </summary>
        public async Task<List<CRBGroupGuaranteeWrapper>> FindCRBGroupGuaranteeInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var groupGuaranteeResult = await connection.QueryAsync<CRBGroupGuaranteeWrapper>(
                    "EXEC sp_CRBGroupGuaranteeInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return groupGuaranteeResult != null && groupGuaranteeResult.Any() ? groupGuaranteeResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB daily payment rows up to cutOffDate; null when empty.
        /// </summary>
        public async Task<List<CRBDailyPaymentInformationWrapper>> FindCRBDailyPaymentInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var dailyPaymentInformationResult = await connection.QueryAsync<CRBDailyPaymentInformationWrapper>(
                    "EXEC sp_CRBDailyPaymentInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return dailyPaymentInformationResult != null && dailyPaymentInformationResult.Any() ? dailyPaymentInformationResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB mobile facility rows up to cutOffDate, mapped onto CRBMobileFacilityWrapper; null
        /// when empty.
        /// </summary>
        public async Task<List<CRBMobileFacilityWrapper>> FindCRBMobileFacilityInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var crbMobileFacilityInformationResult = await connection.QueryAsync<CRBMobileFacilityWrapper>(
                    "EXEC sp_CRBMobileFacilityInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return crbMobileFacilityInformationResult != null && crbMobileFacilityInformationResult.Any() ? crbMobileFacilityInformationResult.ToList() : null;
            }
        }

        /// <summary>
        /// CRB historical credit rows up to cutOffDate, the last of the CRB lookups; null when
        /// empty.
        /// </summary>
        public async Task<List<CRBHistoricalCreditInformationWrapper>> FindCRBHistoricalCreditInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var historicalCreditInformationResult = await connection.QueryAsync<CRBHistoricalCreditInformationWrapper>(
                    "EXEC sp_CRBHistoricalCreditInformation @EndDate",
                    new
                    {
                        @EndDate = cutOffDate
                    });

                return historicalCreditInformationResult != null && historicalCreditInformationResult.Any() ? historicalCreditInformationResult.ToList() : null;
            }
        }

        /// <summary>
        /// Counts stored mobile-to-bank requests carrying a given TransID. This is the one method
        /// here that sends an inline SELECT instead of a stored procedure. A result above zero
        /// means that TransID is already stored.
        /// </summary>
        public int CountMobileToBankRequestsByTransID(string transID, ServiceHeader serviceHeader)
        {
            var total = 0;

            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // transID is bound as the @TransID parameter, never pasted into the SQL text.
                // COUNT yields one row, so Sum only unwraps that single number; two stored
                // requests with the same TransID give 2.
                var countMobileToBankRequestsResult = connection.Query<int>(
                    "SELECT COUNT(Id) Tally FROM vfin_MobileToBankRequests WHERE TransID=@TransID",
                    new
                    {
                        TransID = transID
                    });

                if (countMobileToBankRequestsResult != null)
                {
                    total = countMobileToBankRequestsResult.Sum();
                }
            }

            return total;
        }

        /// <summary>
        /// Membership dashboard figures between two dates. It returns the first row, or a new
        /// default DTO when the procedure yields none, so the caller never receives null.
        /// </summary>
        public DashboardMembershipStatisticsDTO FindDashboardMembershipStatistics(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var dashboardMembershipStatisticsWrapper = connection.Query<DashboardMembershipStatisticsDTO>(
                    "exec sp_DashboardMembershipStatistics @StartDate, @EndDate",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate
                    });

                return (dashboardMembershipStatisticsWrapper != null && dashboardMembershipStatisticsWrapper.Any()) ? dashboardMembershipStatisticsWrapper.FirstOrDefault() :
                    new DashboardMembershipStatisticsDTO();
            }
        }

        /// <summary>
        /// Membership growth points between two dates. It returns an empty list rather than null
        /// when there are none, so charts can bind to the result directly.
        /// </summary>
        public List<DashboardGraphDTO> FindMembershipGrowthRate(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var membershipGrowthWrapper = connection.Query<DashboardGraphDTO>(
                    "exec sp_MembershipGrowthRate @StartDate, @EndDate",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate
                    });

                return (membershipGrowthWrapper != null && membershipGrowthWrapper.Any()) ? membershipGrowthWrapper.ToList() :
                    new List<DashboardGraphDTO>();
            }
        }

        /// <summary>
        /// Membership grouped by age range between two dates, with the same empty-list rule as the
        /// growth rate.
        /// </summary>
        public List<DashboardGraphDTO> FindMembershipByAgeRange(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var membershipByAgeWrapper = connection.Query<DashboardGraphDTO>(
                    "exec sp_MembershipByAgeRange @StartDate, @EndDate",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate
                    });

                return (membershipByAgeWrapper != null && membershipByAgeWrapper.Any()) ? membershipByAgeWrapper.ToList() :
                    new List<DashboardGraphDTO>();
            }
        }

        /// <summary>
        /// Membership grouped by gender between two dates; an empty list when sp_MembershipByGender
        /// returns nothing.
        /// </summary>
        public List<DashboardGraphDTO> FindMembershipByGender(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var membershipByGenderWrapper = connection.Query<DashboardGraphDTO>(
                    "exec sp_MembershipByGender @StartDate, @EndDate",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate
                    });

                return (membershipByGenderWrapper != null && membershipByGenderWrapper.Any()) ? membershipByGenderWrapper.ToList() :
                    new List<DashboardGraphDTO>();
            }
        }

        /// <summary>
        /// Dashboard figures for one teller between two dates. It returns the first row, or a new
        /// default TellerDashboardStatisticsDTO when there is none.
        /// </summary>
        public TellerDashboardStatisticsDTO FindTellerDashboardStatistics(DateTime startDate, DateTime endDate, Guid tellerId,
            ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var tellerDashboardStatisticsWrapper = connection.Query<TellerDashboardStatisticsDTO>(
                    "exec sp_TellerDashboardStatistics @StartDate, @EndDate, @TellerId",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @TellerId = tellerId
                    });

                return (tellerDashboardStatisticsWrapper != null && tellerDashboardStatisticsWrapper.Any()) ? tellerDashboardStatisticsWrapper.FirstOrDefault() :
                    new TellerDashboardStatisticsDTO();
            }
        }

        public CreditDashboardStatisticsDTO FindCreditDashboardStatistics(DateTime startDate, DateTime endDate, Guid branchId,
           ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var creditDashboardStatisticsWrapper = connection.Query<CreditDashboardStatisticsDTO>(
                    "exec sp_CreditDashboardStatistics @StartDate, @EndDate, @branchId",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @branchId = branchId
                    });

                return (creditDashboardStatisticsWrapper != null && creditDashboardStatisticsWrapper.Any()) ? creditDashboardStatisticsWrapper.FirstOrDefault() :
                    new CreditDashboardStatisticsDTO();
            }
        }

        /// <summary>
        /// Deposit progression points for one teller between two dates; an empty list when none
        /// come back.
        /// </summary>
        public List<TellerProgressionGraphDTO> FindTellerDepositsProgression(DateTime startDate, DateTime endDate, Guid tellerId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var tellerDepositsProgressionWrapper = connection.Query<TellerProgressionGraphDTO>(
                    "exec sp_TellerDepositsProgression @StartDate, @EndDate, @TellerId",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @TellerId = tellerId
                    });

                return (tellerDepositsProgressionWrapper != null && tellerDepositsProgressionWrapper.Any()) ? tellerDepositsProgressionWrapper.ToList() :
                    new List<TellerProgressionGraphDTO>();
            }
        }

        /// <summary>
        /// Withdrawal progression points for one teller, with the same three values and the same
        /// empty-list rule as the deposit series.
        /// </summary>
        public List<TellerProgressionGraphDTO> FindTellerWithdrawalsProgression(DateTime startDate, DateTime endDate, Guid tellerId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var tellerWithdrawalsProgressionWrapper = connection.Query<TellerProgressionGraphDTO>(
                    "exec sp_TellerWithdrawalsProgression @StartDate, @EndDate, @TellerId",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @TellerId = tellerId
                    });

                return (tellerWithdrawalsProgressionWrapper != null && tellerWithdrawalsProgressionWrapper.Any()) ? tellerWithdrawalsProgressionWrapper.ToList() :
                    new List<TellerProgressionGraphDTO>();
            }
        }

        /// <summary>
        /// Per-loan-product summary rows from sp_CreditDashboardTopLoans for one branch and date
        /// range; an empty list when none.
        /// </summary>
        public List<CreditDashboardLoanProductsSummaryDTO> FindCreditDashboardLoanProductSummary(DateTime startDate, DateTime endDate, Guid branchId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var creditDashboardLoanProductsSummaryWrapper = connection.Query<CreditDashboardLoanProductsSummaryDTO>(
                    "exec sp_CreditDashboardTopLoans @StartDate, @EndDate, @branchId",
                    new
                    {
                        @StartDate = startDate,
                        @EndDate = endDate,
                        @branchId = branchId
                    });

                return (creditDashboardLoanProductsSummaryWrapper != null && creditDashboardLoanProductsSummaryWrapper.Any()) ? creditDashboardLoanProductsSummaryWrapper.ToList() :
                    new List<CreditDashboardLoanProductsSummaryDTO>();
            }
        }

        /// <summary>
        /// Resets lockout for the user matched by thirdPartyReference. It returns true only when
        /// ExecuteAsync reports more than zero affected rows, so the outcome depends on the
        /// procedure reporting its row counts; zero or a negative count gives false.
        /// </summary>
        public async Task<bool> ResetUserLockoutEndAsync(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                var countRows = await connection.ExecuteAsync(
                    "EXEC sp_ResetUserLockoutEnd @ThirdPartyReference",
                    new
                    {
                        @ThirdPartyReference = thirdPartyReference
                    });

                return (countRows > 0);
            }
        }
    }
}
