-- The stored procedures that the services call through the SQL Server stand-in, as PostgreSQL functions named as the
-- code calls them. `EXEC sp_x @a, @b` reaches PostgreSQL as `SELECT * FROM sp_x(a, b)`: each function takes the
-- EXEC's arguments in their order and returns the columns that its C# caller maps onto. Run at every start.

-- Balances and finds of customer accounts, customers and G/L accounts.

-- Balances compare a journal entry's value date (the journal's value date, or its created date when it had none)
-- with the cut-off, as the program's own FetchCustomerAccountBalances does. The transaction date filter that the
-- balance procedures take is not read: its callers pass values of unrelated enums under it (ReportDateFilter,
-- FundsAvailabilityMode, ERPTransactionTypeEnum), so it names no one rule.

-- The G/L account that a customer account's balance of one movement type is kept on, from its product: type 1 the
-- product's own account, 2 the interest account (a loan's interest receivable, a savings product's interest
-- payable), 3 a loan's penalty receivable. Null when the product has no such account.
CREATE OR REPLACE FUNCTION customeraccountchartofaccountid(p_type integer, p_targetproductid uuid, p_productcode integer)
RETURNS uuid LANGUAGE sql STABLE AS $$
    SELECT CASE p_productcode
        WHEN 1 THEN (SELECT CASE p_type WHEN 1 THEN chartofaccountid WHEN 2 THEN interestpayablechartofaccountid END
                     FROM vfin_savingsproducts WHERE id = p_targetproductid)
        WHEN 2 THEN (SELECT CASE p_type WHEN 1 THEN chartofaccountid WHEN 2 THEN interestreceivablechartofaccountid
                                        WHEN 3 THEN penaltyreceivablechartofaccountid END
                     FROM vfin_loanproducts WHERE id = p_targetproductid)
        WHEN 3 THEN (SELECT CASE p_type WHEN 1 THEN chartofaccountid END
                     FROM vfin_investmentproducts WHERE id = p_targetproductid)
    END
$$;

-- Book balance of a customer account as of the cut-off: the sum of its journal entries (credits positive) on the
-- G/L account of the movement type (1 product, 2 interest, 3 penalty) of the given product; for type 1 of a product
-- that no product table holds, all of the account's entries. No table here holds a maturity period of investment
-- products, so the maturity flag changes nothing.
CREATE OR REPLACE FUNCTION sp_CustomerAccountBalance(p_customeraccountid uuid, p_type integer,
    p_considermaturityperiodforinvestmentaccounts boolean, p_cutoffdate timestamp, p_targetproductid uuid,
    p_productcode integer, p_transactiondatefilter integer DEFAULT 0)
RETURNS TABLE (balance numeric) LANGUAGE sql STABLE AS $$
    WITH chart AS (SELECT customeraccountchartofaccountid(COALESCE(p_type, 1), p_targetproductid, p_productcode) AS id)
    SELECT COALESCE(SUM(je.amount), 0)
    FROM vfin_journalentries je, chart
    WHERE je.customeraccountid = p_customeraccountid
      AND (p_cutoffdate IS NULL OR COALESCE(je.valuedate, je.createddate) <= p_cutoffdate)
      AND (je.chartofaccountid = chart.id OR (chart.id IS NULL AND COALESCE(p_type, 1) = 1))
$$;

-- Available balance of a customer account as of the cut-off: its product balance, which is what the program's own
-- FetchCustomerAccountBalances makes available (no table here keeps holds or liens on customer accounts).
CREATE OR REPLACE FUNCTION sp_CustomerAccountBalanceAvailable(p_customeraccountid uuid, p_cutoffdate timestamp,
    p_targetproductid uuid, p_productcode integer, p_customeraccountbranchid uuid, p_transactiondatefilter integer DEFAULT 2)
RETURNS TABLE (balance numeric) LANGUAGE sql STABLE AS $$
    SELECT * FROM sp_CustomerAccountBalance(p_customeraccountid, 1, false, p_cutoffdate, p_targetproductid, p_productcode,
        p_transactiondatefilter)
$$;

-- The latest value date of a withdrawal from a customer account: a debit (a negative entry) on its product's G/L
-- account. Null when it has none.
CREATE OR REPLACE FUNCTION sp_CheckCustomerAccountLastWithdrawalDate(p_customeraccountid uuid)
RETURNS TABLE (lastwithdrawaldate timestamp) LANGUAGE sql STABLE AS $$
    SELECT MAX(COALESCE(je.valuedate, je.createddate))
    FROM vfin_journalentries je JOIN vfin_customeraccounts ca ON ca.id = je.customeraccountid
    WHERE je.customeraccountid = p_customeraccountid AND je.amount < 0
      AND je.chartofaccountid = customeraccountchartofaccountid(1, ca.customeraccounttypetargetproductid,
          ca.customeraccounttypeproductcode)
$$;

-- Balance of a reference entity (supplier, morgue patient...) on one G/L account as of the cut-off: the sum of the
-- journal entries that name it as their reference.
CREATE OR REPLACE FUNCTION sp_ReferenceEntityBalanceAvailable(p_referenceid uuid, p_cutoffdate timestamp, p_chartofaccountid uuid)
RETURNS TABLE (balance numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(je.amount), 0)
    FROM vfin_journalentries je
    WHERE je.referenceid = p_referenceid AND je.chartofaccountid = p_chartofaccountid
      AND (p_cutoffdate IS NULL OR COALESCE(je.valuedate, je.createddate) <= p_cutoffdate)
$$;

-- The customer account columns that CustomerAccountBulkCopyDTO maps by name, which the account finds return.
CREATE OR REPLACE VIEW customeraccountbulkcopies AS
    SELECT ca.id, ca.customerid, ca.branchid, ca.loancaseid, ca.customeraccounttypeproductcode AS customeraccounttype_productcode,
        ca.customeraccounttypetargetproductid AS customeraccounttype_targetproductid,
        ca.customeraccounttypesequencenumber AS customeraccounttype_sequencenumber, ca.remarks, ca.status, ca.createdby,
        ca.createddate, ca.sequentialid
    FROM vfin_customeraccounts ca;

CREATE OR REPLACE FUNCTION sp_FindCustomerAccountById(p_customeraccountid uuid)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca
    WHERE ca.id = p_customeraccountid
$$;

CREATE OR REPLACE FUNCTION sp_FindCustomerAccountByTargetProductIdAndCustomerId(p_targetproductid uuid, p_customerid uuid)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca
    WHERE ca.customeraccounttype_targetproductid = p_targetproductid AND ca.customerid = p_customerid
    ORDER BY ca.customeraccounttype_sequencenumber
$$;

-- Accounts of the product held by the customers that carry the payroll number (of any payroll number type).
CREATE OR REPLACE FUNCTION sp_FindCustomerAccountByTargetProductIdAndPayrollNumber(p_targetproductid uuid, p_payrollnumber text)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca
    WHERE ca.customeraccounttype_targetproductid = p_targetproductid
      AND EXISTS (SELECT 1 FROM vfin_payrollnumbers pn WHERE pn.customerid = ca.customerid AND pn.reference = p_payrollnumber)
    ORDER BY ca.sequentialid
$$;

-- The customers that carry the payroll number, with the underscored columns of CustomerBulkCopyDTO.
CREATE OR REPLACE FUNCTION sp_FindCustomerByPayrollNumber(p_individual_payrollnumber text)
RETURNS TABLE (id uuid, dutystationid uuid, employerid uuid, administrativedivisionid uuid, enrollmentrequestid uuid,
    relationshipmanagerid uuid, membershipclassid uuid, serialnumber integer, membernumber integer, accountnumber text,
    personalidentificationnumber text, individual_type integer, individual_firstname text, individual_lastname text,
    individual_identitycardtype integer, individual_identitycardnumber text, individual_identitycardserialnumber text,
    individual_salutation integer, individual_gender integer, individual_maritalstatus integer,
    individual_nationality integer, individual_birthdate timestamp, individual_employmentdesignation text,
    individual_employmenttermsofservice integer, individual_employmentdate timestamp, individual_disabilitytype integer,
    individual_hudumanumber text, nonindividual_description text, nonindividual_registrationnumber text,
    nonindividual_dateestablished timestamp, address_addressline1 text, address_addressline2 text, address_street text,
    address_postalcode text, address_city text, address_email text, address_landline text, address_mobileline text,
    passportimageid uuid, signatureimageid uuid, identitycardfrontsideimageid uuid, identitycardbacksideimageid uuid,
    reference1 text, reference2 text, reference3 text, islocked boolean, registrationdate timestamp, recruitedby text,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT c.id, c.dutystationid, c.employerid, c.administrativedivisionid, c.enrollmentrequestid,
        c.relationshipmanagerid, c.membershipclassid, c.serialnumber, c.membernumber, c.accountnumber,
        c.personalidentificationnumber, c.individual_type, c.individual_firstname, c.individual_lastname,
        c.individual_identitycardtype, c.individual_identitycardnumber, c.individual_identitycardserialnumber,
        c.individual_salutation, c.individual_gender, c.individual_maritalstatus,
        c.individual_nationality, c.individual_birthdate, c.individual_employmentdesignation,
        c.individual_employmenttermsofservice, c.individual_employmentdate, c.individual_disabilitytype,
        c.individual_hudumanumber, c.nonindividual_description, c.nonindividual_registrationnumber,
        c.nonindividual_dateestablished, c.address_addressline1, c.address_addressline2, c.address_street,
        c.address_postalcode, c.address_city, c.address_email, c.address_landline, c.address_mobileline,
        c.passportimageid, c.signatureimageid, c.identitycardfrontsideimageid, c.identitycardbacksideimageid,
        c.reference1, c.reference2, c.reference3, c.islocked, c.registrationdate, c.recruitedby,
        c.createdby, c.createddate
    FROM vfin_customers c
    WHERE EXISTS (SELECT 1 FROM vfin_payrollnumbers pn WHERE pn.customerid = c.id AND pn.reference = p_individual_payrollnumber)
    ORDER BY c.serialnumber
$$;

-- Balance of a G/L account as of the end date: the sum of its journal entries (credits positive).
CREATE OR REPLACE FUNCTION sp_GetGlAccountBalance(p_chartofaccountid uuid, p_enddate timestamp, p_transactiondatefilter integer)
RETURNS TABLE (balance numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(je.amount), 0)
    FROM vfin_journalentries je
    WHERE je.chartofaccountid = p_chartofaccountid
      AND (p_enddate IS NULL OR COALESCE(je.valuedate, je.createddate) <= p_enddate)
$$;

-- The same, over the journals of one branch.
CREATE OR REPLACE FUNCTION sp_GetGlAccountBalanceByBranch(p_branchid uuid, p_chartofaccountid uuid, p_enddate timestamp,
    p_transactiondatefilter integer)
RETURNS TABLE (balance numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(je.amount), 0)
    FROM vfin_journalentries je JOIN vfin_journals j ON j.id = je.journalid
    WHERE je.chartofaccountid = p_chartofaccountid AND j.branchid = p_branchid
      AND (p_enddate IS NULL OR COALESCE(je.valuedate, je.createddate) <= p_enddate)
$$;

-- The same, over the journals of one branch in one posting period.
CREATE OR REPLACE FUNCTION sp_GetGlAccountBalanceByBranchAndPostingPeriod(p_branchid uuid, p_chartofaccountid uuid,
    p_postingperiodid uuid, p_enddate timestamp, p_transactiondatefilter integer)
RETURNS TABLE (balance numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(je.amount), 0)
    FROM vfin_journalentries je JOIN vfin_journals j ON j.id = je.journalid
    WHERE je.chartofaccountid = p_chartofaccountid AND j.branchid = p_branchid AND j.postingperiodid = p_postingperiodid
      AND (p_enddate IS NULL OR COALESCE(je.valuedate, je.createddate) <= p_enddate)
$$;

-- A G/L account's credits (the positive entries), debits (the negative entries, as a positive sum) and number of
-- entries between the start and end dates, in the columns of GLAccountStatisticsBag.
CREATE OR REPLACE FUNCTION sp_GetGlTotalDebitsCredits(p_chartofaccountid uuid, p_startdate timestamp, p_enddate timestamp,
    p_transactiondatefilter integer)
RETURNS TABLE (credit numeric, debit numeric, count integer) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(je.amount) FILTER (WHERE je.amount > 0), 0),
        COALESCE(-SUM(je.amount) FILTER (WHERE je.amount < 0), 0),
        COUNT(*)::integer
    FROM vfin_journalentries je
    WHERE je.chartofaccountid = p_chartofaccountid
      AND (p_startdate IS NULL OR COALESCE(je.valuedate, je.createddate) >= p_startdate)
      AND (p_enddate IS NULL OR COALESCE(je.valuedate, je.createddate) <= p_enddate)
$$;

-- Entry totals and deletes of batches.

CREATE OR REPLACE FUNCTION sp_SumAccruedInterestBatchEntries(p_accruedinterestbatchid uuid)
RETURNS TABLE (total numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(yield), 0) FROM vfin_accruedinterestbatchentries WHERE accruedinterestbatchid = p_accruedinterestbatchid
$$;

CREATE OR REPLACE FUNCTION sp_SumBankToBankRequestEntries(p_banktobankrequestid uuid)
RETURNS TABLE (total numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(apportionedamount), 0) FROM vfin_banktobankrequestentries WHERE banktobankrequestid = p_banktobankrequestid
$$;

CREATE OR REPLACE FUNCTION sp_SumGeneralLedgerEntries(p_generalledgerid uuid)
RETURNS TABLE (total numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(amount), 0) FROM vfin_generalledgerentries WHERE generalledgerid = p_generalledgerid
$$;

CREATE OR REPLACE FUNCTION sp_SumPayToFosaEventEntries(p_paytofosaeventid uuid)
RETURNS TABLE (total numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(apportionedamount), 0) FROM vfin_paytofosaevententries WHERE paytofosaeventid = p_paytofosaeventid
$$;

-- The amounts of the journal entries that the period's reconciled (status 2) entries stand for.
CREATE OR REPLACE FUNCTION sp_SumReconciledBankReconciliationEntries(p_bankreconciliationperiodid uuid)
RETURNS TABLE (total numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(je.amount), 0)
    FROM vfin_bankreconciliationentries e JOIN vfin_journalentries je ON je.id = e.journalentryid
    WHERE e.bankreconciliationperiodid = p_bankreconciliationperiodid AND e.status = 2
$$;

CREATE OR REPLACE FUNCTION sp_DeleteRefundBatchEntries(p_refundbatchid uuid)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM vfin_refundbatchentries WHERE refundbatchid = p_refundbatchid
$$;

-- Dividends, income and credit scores; users.

-- The dividend payable to a customer: one row per dividend computed for the customer in the latest posting period
-- that the customer has a computation for.
CREATE OR REPLACE FUNCTION sp_ComputeSingleDividend(p_customerid uuid)
RETURNS TABLE (amount numeric) LANGUAGE sql STABLE AS $$
    SELECT d.amount
    FROM vfin_dividendcomputations d
    WHERE d.customerid = p_customerid
      AND d.postingperiodid = (SELECT d2.postingperiodid
                               FROM vfin_dividendcomputations d2 JOIN vfin_postingperiods pp ON pp.id = d2.postingperiodid
                               WHERE d2.customerid = p_customerid
                               ORDER BY pp.duration_enddate DESC NULLS LAST, pp.createddate DESC
                               LIMIT 1)
$$;

-- The fixed deposits payable to a customer: one row per active (not under lien) fixed deposit on the customer's
-- accounts.
CREATE OR REPLACE FUNCTION sp_ComputeFixedDepositsPayable(p_customerid uuid)
RETURNS TABLE (value numeric) LANGUAGE sql STABLE AS $$
    SELECT fd.value
    FROM vfin_fixeddeposits fd JOIN vfin_customeraccounts ca ON ca.id = fd.customeraccountid
    WHERE ca.customerid = p_customerid AND fd.status = 1
$$;

-- A loanee's income by cross-footing the settled credit batch entries (principal and interest) on the customer's
-- accounts month by month (a batch's month, in the year of its creation or the year before): the number of
-- consecutive months with income up to the latest one, and the average income over those months. One row, with
-- zeros when there is none. The loan product carries nothing that the assessment reads.
CREATE OR REPLACE FUNCTION sp_EvaluateLoaneeIncome(p_customerid uuid, p_loanproductid uuid)
RETURNS TABLE (average numeric, consecutivecount integer) LANGUAGE sql STABLE AS $$
    WITH incomes AS (
        SELECT make_date(EXTRACT(YEAR FROM cb.createddate)::integer
                         - CASE WHEN cb.month > EXTRACT(MONTH FROM cb.createddate) THEN 1 ELSE 0 END, cb.month, 1) AS month,
            SUM(e.principal + e.interest) AS amount
        FROM vfin_creditbatchentries e
            JOIN vfin_creditbatches cb ON cb.id = e.creditbatchid
            JOIN vfin_customeraccounts ca ON ca.id = e.customeraccountid
        WHERE ca.customerid = p_customerid AND e.status = 2 AND cb.month BETWEEN 1 AND 12
        GROUP BY 1),
    numbered AS (
        SELECT month, amount, ROW_NUMBER() OVER (ORDER BY month DESC) AS n FROM incomes)
    SELECT COALESCE(AVG(amount), 0), COUNT(*)::integer
    FROM numbered
    WHERE month = (SELECT MAX(month) FROM incomes) - make_interval(months => (n - 1)::integer)
$$;

-- A customer's score for a mobile (FOSA) loan: the average net income and its consecutive months as
-- sp_EvaluateLoaneeIncome finds them, the book balance of the customer's accounts in the loan's product (principal,
-- interest and penalty; negative while owed), the product's minimum guarantors, and the amount qualified: the
-- principal that an instalment of a third of the average income repays over the loan's term at its rate, less what
-- is still owed on the product, never below 0. No row for an unknown mobile loan.
CREATE OR REPLACE FUNCTION sp_CreditScoreFosaProducts(p_customerid uuid, p_productid uuid)
RETURNS TABLE (amountqualified numeric, remarks text, minimumguarantors integer, averagenetsalary numeric,
    returnbookbalancevalue numeric) LANGUAGE sql STABLE AS $$
    WITH loan AS (
        SELECT lp.id AS loanproductid, lp.chartofaccountid, lp.interestreceivablechartofaccountid,
            lp.penaltyreceivablechartofaccountid, lp.loanregistrationminimumguarantors AS minimumguarantors,
            GREATEST(m.terminmonths, 1) AS term, m.annualpercentagerate / 1200 AS rate
        FROM vfin_mobileloans m JOIN vfin_loanproducts lp ON lp.id = m.loanproductid
        WHERE m.id = p_productid),
    income AS (
        SELECT i.average, i.consecutivecount FROM loan, sp_EvaluateLoaneeIncome(p_customerid, loan.loanproductid) i),
    owed AS (
        SELECT COALESCE(SUM(je.amount), 0) AS balance
        FROM loan, vfin_journalentries je JOIN vfin_customeraccounts ca ON ca.id = je.customeraccountid
        WHERE ca.customerid = p_customerid AND ca.customeraccounttypetargetproductid = loan.loanproductid
          AND je.chartofaccountid IN (loan.chartofaccountid, loan.interestreceivablechartofaccountid,
                                      loan.penaltyreceivablechartofaccountid)),
    scored AS (
        SELECT loan.minimumguarantors, income.average, income.consecutivecount, owed.balance,
            GREATEST(TRUNC(CASE WHEN loan.rate = 0 THEN income.average / 3 * loan.term
                                ELSE income.average / 3 * (1 - POWER(1 + loan.rate, -loan.term)) / loan.rate END
                           + owed.balance, 2), 0) AS amount
        FROM loan, income, owed)
    SELECT amount,
        CASE WHEN consecutivecount = 0 THEN 'No income on record.'
             WHEN amount = 0 THEN 'The balance owed on the product takes up what the income carries.'
             ELSE format('Qualified on an average net income of %s over %s consecutive month(s).', ROUND(average, 2), consecutivecount) END,
        minimumguarantors, average, balance
    FROM scored
$$;

-- Dashboards and statistics, end-of-year dividends and slips, super saver interest, validations of loan computations.

-- The day that a customer joined: the registration date, or the day of the record when it has none.
CREATE OR REPLACE FUNCTION customerregistrationdate(p_registrationdate timestamp, p_createddate timestamp)
RETURNS date LANGUAGE sql IMMUTABLE AS $$
    SELECT COALESCE(p_registrationdate, p_createddate)::date
$$;

-- The members registered up to the end date, and those of them registered from the start date on.
CREATE OR REPLACE FUNCTION sp_DashboardMembershipStatistics(p_startdate timestamp, p_enddate timestamp)
RETURNS TABLE (totalmembers integer, newmembers integer) LANGUAGE sql STABLE AS $$
    SELECT COUNT(*)::integer,
        (COUNT(*) FILTER (WHERE customerregistrationdate(c.registrationdate, c.createddate) >= p_startdate::date))::integer
    FROM vfin_customers c
    WHERE customerregistrationdate(c.registrationdate, c.createddate) <= p_enddate::date
$$;

-- The members registered in each month of the range ('yyyy-mm'), oldest month first.
CREATE OR REPLACE FUNCTION sp_MembershipGrowthRate(p_startdate timestamp, p_enddate timestamp)
RETURNS TABLE (label text, value integer) LANGUAGE sql STABLE AS $$
    SELECT to_char(customerregistrationdate(c.registrationdate, c.createddate), 'YYYY-MM'), COUNT(*)::integer
    FROM vfin_customers c
    WHERE customerregistrationdate(c.registrationdate, c.createddate) BETWEEN p_startdate::date AND p_enddate::date
    GROUP BY 1
    ORDER BY 1
$$;

-- The members registered in the range by their age on the end date, in bands of ten years from 18 (members without
-- a birth date under 'Unknown'); only the bands that hold members, youngest first.
CREATE OR REPLACE FUNCTION sp_MembershipByAgeRange(p_startdate timestamp, p_enddate timestamp)
RETURNS TABLE (label text, value integer) LANGUAGE sql STABLE AS $$
    WITH ages AS (
        SELECT EXTRACT(YEAR FROM age(p_enddate::date, c.individual_birthdate::date))::integer AS age
        FROM vfin_customers c
        WHERE customerregistrationdate(c.registrationdate, c.createddate) BETWEEN p_startdate::date AND p_enddate::date),
    bands AS (
        SELECT CASE WHEN age IS NULL THEN 99 WHEN age < 18 THEN 0 WHEN age >= 68 THEN 6 ELSE (age - 18) / 10 + 1 END AS band
        FROM ages)
    SELECT CASE band WHEN 99 THEN 'Unknown' WHEN 0 THEN 'Under 18' WHEN 6 THEN '68 and over'
                     ELSE format('%s-%s', 18 + (band - 1) * 10, 27 + (band - 1) * 10) END,
        COUNT(*)::integer
    FROM bands
    GROUP BY band
    ORDER BY band
$$;

-- The members registered in the range by their gender (the number that the customer record holds).
CREATE OR REPLACE FUNCTION sp_MembershipByGender(p_startdate timestamp, p_enddate timestamp)
RETURNS TABLE (label text, value integer) LANGUAGE sql STABLE AS $$
    SELECT c.individual_gender::text, COUNT(*)::integer
    FROM vfin_customers c
    WHERE customerregistrationdate(c.registrationdate, c.createddate) BETWEEN p_startdate::date AND p_enddate::date
    GROUP BY c.individual_gender
    ORDER BY c.individual_gender
$$;

-- The entries on a teller's G/L (cash) account whose value day falls in the range: deposits are the debits (cash
-- taken in, negative entries), withdrawals the credits (cash paid out).
CREATE OR REPLACE FUNCTION tellerentries(p_startdate timestamp, p_enddate timestamp, p_tellerid uuid)
RETURNS TABLE (day date, amount numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(je.valuedate, je.createddate)::date, je.amount
    FROM vfin_journalentries je JOIN vfin_tellers t ON t.chartofaccountid = je.chartofaccountid
    WHERE t.id = p_tellerid
      AND COALESCE(je.valuedate, je.createddate)::date BETWEEN p_startdate::date AND p_enddate::date
$$;

-- A teller's deposits and withdrawals in the range: their totals (positive) and numbers.
CREATE OR REPLACE FUNCTION sp_TellerDashboardStatistics(p_startdate timestamp, p_enddate timestamp, p_tellerid uuid)
RETURNS TABLE (deposits numeric, depositscount integer, withdrawals numeric, withdrawalscount integer) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(-SUM(amount) FILTER (WHERE amount < 0), 0), (COUNT(*) FILTER (WHERE amount < 0))::integer,
        COALESCE(SUM(amount) FILTER (WHERE amount > 0), 0), (COUNT(*) FILTER (WHERE amount > 0))::integer
    FROM tellerentries(p_startdate, p_enddate, p_tellerid)
$$;

-- A teller's deposits day by day in the range: each day's total and number, on the days that have any.
CREATE OR REPLACE FUNCTION sp_TellerDepositsProgression(p_startdate timestamp, p_enddate timestamp, p_tellerid uuid)
RETURNS TABLE (date timestamp, amount numeric, count integer) LANGUAGE sql STABLE AS $$
    SELECT day, -SUM(amount), COUNT(*)::integer
    FROM tellerentries(p_startdate, p_enddate, p_tellerid)
    WHERE amount < 0
    GROUP BY day
    ORDER BY day
$$;

-- The same for the withdrawals.
CREATE OR REPLACE FUNCTION sp_TellerWithdrawalsProgression(p_startdate timestamp, p_enddate timestamp, p_tellerid uuid)
RETURNS TABLE (date timestamp, amount numeric, count integer) LANGUAGE sql STABLE AS $$
    SELECT day, SUM(amount), COUNT(*)::integer
    FROM tellerentries(p_startdate, p_enddate, p_tellerid)
    WHERE amount > 0
    GROUP BY day
    ORDER BY day
$$;

-- A branch's loan cases registered in the range: how many and the amount applied for; of them, those approved
-- (status Approved, Audited or Active) with the amount approved, and those disbursed with the amount disbursed.
CREATE OR REPLACE FUNCTION sp_CreditDashboardStatistics(p_startdate timestamp, p_enddate timestamp, p_branchid uuid)
RETURNS TABLE (loanapplications integer, amountapplied numeric, approvedloans integer, amountapproved numeric,
    disbursedloans integer, amountdisbursed numeric) LANGUAGE sql STABLE AS $$
    SELECT COUNT(*)::integer, COALESCE(SUM(lc.amountapplied), 0),
        (COUNT(*) FILTER (WHERE lc.status IN (3, 4, 5)))::integer,
        COALESCE(SUM(lc.approvedamount) FILTER (WHERE lc.status IN (3, 4, 5)), 0),
        (COUNT(*) FILTER (WHERE lc.disburseddate IS NOT NULL))::integer,
        COALESCE(SUM(lc.disbursedamount) FILTER (WHERE lc.disburseddate IS NOT NULL), 0)
    FROM vfin_loancases lc
    WHERE lc.branchid = p_branchid AND lc.createddate::date BETWEEN p_startdate::date AND p_enddate::date
$$;

-- The same loan cases by loan product: how many and the amount applied for, the largest amount first.
CREATE OR REPLACE FUNCTION sp_CreditDashboardTopLoans(p_startdate timestamp, p_enddate timestamp, p_branchid uuid)
RETURNS TABLE (loanproductid uuid, loanproductdescription text, loanapplications integer, amountapplied numeric)
LANGUAGE sql STABLE AS $$
    SELECT lp.id, lp.description, COUNT(*)::integer, COALESCE(SUM(lc.amountapplied), 0)
    FROM vfin_loancases lc JOIN vfin_loanproducts lp ON lp.id = lc.loanproductid
    WHERE lc.branchid = p_branchid AND lc.createddate::date BETWEEN p_startdate::date AND p_enddate::date
    GROUP BY lp.id, lp.description
    ORDER BY 4 DESC, 3 DESC, 2
$$;

-- The morgue's beds: how many, how many occupied and vacant, and the occupied share in percent.
CREATE OR REPLACE FUNCTION sp_BedOccupancyStatistics()
RETURNS TABLE (totalbeds integer, occupiedbeds integer, vacantbeds integer, occupancyrate numeric) LANGUAGE sql STABLE AS $$
    SELECT COUNT(*)::integer, (COUNT(*) FILTER (WHERE isoccupied))::integer, (COUNT(*) FILTER (WHERE NOT isoccupied))::integer,
        COALESCE(ROUND(100.0 * COUNT(*) FILTER (WHERE isoccupied) / NULLIF(COUNT(*), 0), 2), 0)
    FROM vfin_beds
$$;

-- The morgue patients admitted (by registration date) on each day of the range that has any.
CREATE OR REPLACE FUNCTION sp_MorguePatientAdmissionDailySummary(p_startdate timestamp, p_enddate timestamp)
RETURNS TABLE (date timestamp, admissions integer) LANGUAGE sql STABLE AS $$
    SELECT registrationdate::date, COUNT(*)::integer
    FROM vfin_morguepatients
    WHERE registrationdate::date BETWEEN p_startdate::date AND p_enddate::date
    GROUP BY 1
    ORDER BY 1
$$;

-- The same by month (the month's first day).
CREATE OR REPLACE FUNCTION sp_MorguePatientAdmissionMonthlySummary(p_startdate timestamp, p_enddate timestamp)
RETURNS TABLE (date timestamp, admissions integer) LANGUAGE sql STABLE AS $$
    SELECT date_trunc('month', registrationdate), COUNT(*)::integer
    FROM vfin_morguepatients
    WHERE registrationdate::date BETWEEN p_startdate::date AND p_enddate::date
    GROUP BY 1
    ORDER BY 1
$$;

-- The end-of-year dividends of a posting period: each customer's investment accounts' book balances
-- (sp_CustomerAccountBalance) through the period's last day at their products' annual yields, summed and rounded to
-- cents. Replaces the period's earlier computations with one row per customer whose dividend is above 0, and answers
-- how many it wrote.
CREATE OR REPLACE FUNCTION sp_EndOfYearDividendComputation(p_postingperiodid uuid)
RETURNS TABLE (computations integer) LANGUAGE sql AS $$
    DELETE FROM vfin_dividendcomputations WHERE postingperiodid = p_postingperiodid;
    WITH dividends AS (
        SELECT ca.customerid, ROUND(SUM(b.balance * ip.annualpercentageyield / 100), 2) AS amount
        FROM vfin_postingperiods pp, vfin_customeraccounts ca
            JOIN vfin_investmentproducts ip ON ip.id = ca.customeraccounttypetargetproductid AND ca.customeraccounttypeproductcode = 3,
            LATERAL sp_CustomerAccountBalance(ca.id, 1, false, pp.duration_enddate::date + time '23:59:59.999999', ip.id, 3) b
        WHERE pp.id = p_postingperiodid
        GROUP BY ca.customerid),
    written AS (
        INSERT INTO vfin_dividendcomputations (id, createdby, createddate, customerid, postingperiodid, amount)
        SELECT gen_random_uuid(), 'sp_EndOfYearDividendComputation', localtimestamp, customerid, p_postingperiodid, amount
        FROM dividends
        WHERE amount > 0
        RETURNING 1)
    SELECT COUNT(*)::integer FROM written
$$;

-- A customer's dividend slips: one per posting period that a dividend was computed for, latest period first.
CREATE OR REPLACE FUNCTION sp_DividendSlip(p_customerid uuid)
RETURNS TABLE (postingperiodid uuid, postingperioddescription text, amount numeric, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT d.postingperiodid, pp.description, d.amount, d.createddate
    FROM vfin_dividendcomputations d JOIN vfin_postingperiods pp ON pp.id = d.postingperiodid
    WHERE d.customerid = p_customerid
    ORDER BY pp.duration_enddate DESC, d.createddate DESC
$$;

-- The interest payable to a customer on the savings product: for each of the customer's accounts in it, the book
-- balance and the balance on the product's interest payable G/L account (sp_CustomerAccountBalance of types 1 and 2).
CREATE OR REPLACE FUNCTION sp_SuperSaver(p_customerid uuid, p_productid uuid)
RETURNS TABLE (customeraccountid uuid, bookbalance numeric, interestpayable numeric) LANGUAGE sql STABLE AS $$
    SELECT ca.id, b.balance, i.balance
    FROM vfin_customeraccounts ca,
        LATERAL sp_CustomerAccountBalance(ca.id, 1, false, NULL, p_productid, 1) b,
        LATERAL sp_CustomerAccountBalance(ca.id, 2, false, NULL, p_productid, 1) i
    WHERE ca.customerid = p_customerid AND ca.customeraccounttypetargetproductid = p_productid
      AND ca.customeraccounttypeproductcode = 1
    ORDER BY ca.customeraccounttypesequencenumber
$$;

-- 1 when the loan of the account is within its grace period in the month (1 to 12, of this year, or of last year when
-- the month is still to come): the month is one of the grace period's months (of the loan case, or else of its loan
-- product) counted from the month of its disbursement (or of the account's opening, before it is disbursed); else 0.
-- No row for an account that is not a loan account.
CREATE OR REPLACE FUNCTION sp_ValidateGracePeriodComputation(p_customeraccountid uuid, p_month integer)
RETURNS TABLE (ingraceperiod integer) LANGUAGE sql STABLE AS $$
    WITH loan AS (
        SELECT COALESCE(lc.disburseddate, ca.createddate)::date AS startdate,
            make_interval(months => COALESCE(lc.loanregistrationgraceperiod, lp.loanregistrationgraceperiod, 0)) AS graceperiod,
            make_date(EXTRACT(YEAR FROM localtimestamp)::integer
                      - CASE WHEN p_month > EXTRACT(MONTH FROM localtimestamp) THEN 1 ELSE 0 END, p_month, 1) AS month
        FROM vfin_customeraccounts ca
            JOIN vfin_loanproducts lp ON lp.id = ca.customeraccounttypetargetproductid AND ca.customeraccounttypeproductcode = 2
            LEFT JOIN vfin_loancases lc ON lc.id = ca.loancaseid
        WHERE ca.id = p_customeraccountid AND p_month BETWEEN 1 AND 12)
    SELECT CASE WHEN month >= date_trunc('month', startdate) AND month < date_trunc('month', startdate) + graceperiod THEN 1 ELSE 0 END
    FROM loan
$$;

-- A PATINDEX pattern's text with its escapes ([[], [%], [_]) as a LIKE pattern that matches the same characters.
CREATE OR REPLACE FUNCTION patindexliteral(p_text text)
RETURNS text LANGUAGE sql IMMUTABLE AS $$
    SELECT replace(replace(replace(replace(p_text, '\', '\\'), '[%]', '\%'), '[_]', '\_'), '[[]', '[')
$$;

-- The journals with entries on the account whose descriptions (primary, secondary or the entries' remarks) name both
-- the month and the tariff, case-insensitive: one row of 1 for each, so a charge already levied counts.
CREATE OR REPLACE FUNCTION sp_ValidateIndefiniteChargesComputation(p_customeraccountid uuid, p_monthname text, p_tariffname text)
RETURNS TABLE (charged integer) LANGUAGE sql STABLE AS $$
    SELECT 1
    FROM vfin_journals j
    WHERE EXISTS (SELECT 1 FROM vfin_journalentries je WHERE je.journalid = j.id AND je.customeraccountid = p_customeraccountid)
      AND EXISTS (SELECT 1
                  FROM (SELECT j.primarydescription AS text UNION ALL SELECT j.secondarydescription
                        UNION ALL SELECT je.remarks FROM vfin_journalentries je WHERE je.journalid = j.id) d
                  WHERE d.text ILIKE '%' || patindexliteral(p_monthname) || '%'
                    AND d.text ILIKE '%' || patindexliteral(p_tariffname) || '%')
$$;

-- Standing orders found by customer, employer, credit type and product; credit batch entry totals and deletes.

-- The standing orders from the benefactor account to the beneficiary account with the trigger, oldest first.
CREATE OR REPLACE FUNCTION sp_FindStandingOrder(p_benefactorcustomeraccountid uuid, p_beneficiarycustomeraccountid uuid,
    p_trigger integer)
RETURNS SETOF vfin_standingorders LANGUAGE sql STABLE AS $$
    SELECT so.* FROM vfin_standingorders so
    WHERE so.benefactorcustomeraccountid = p_benefactorcustomeraccountid
      AND so.beneficiarycustomeraccountid = p_beneficiarycustomeraccountid AND so.trigger = p_trigger
    ORDER BY so.sequentialid
$$;

-- The finds below take a standing order's customer and product from its beneficiary account (the account it pays
-- into, the one that every order has): the account's customer, that customer's employer and reference 3, and the
-- account's product. Oldest first; a page is numbered from 1.
CREATE OR REPLACE FUNCTION sp_GetStandingOrdersByCustomerProductTrigger(p_customerid uuid, p_productid uuid, p_trigger integer)
RETURNS SETOF vfin_standingorders LANGUAGE sql STABLE AS $$
    SELECT so.* FROM vfin_standingorders so JOIN vfin_customeraccounts ca ON ca.id = so.beneficiarycustomeraccountid
    WHERE ca.customerid = p_customerid AND ca.customeraccounttypetargetproductid = p_productid AND so.trigger = p_trigger
    ORDER BY so.sequentialid
$$;

CREATE OR REPLACE FUNCTION sp_GetStandingOrdersByCustomerReference3(p_reference3 text, p_trigger integer)
RETURNS SETOF vfin_standingorders LANGUAGE sql STABLE AS $$
    SELECT so.* FROM vfin_standingorders so JOIN vfin_customeraccounts ca ON ca.id = so.beneficiarycustomeraccountid
        JOIN vfin_customers c ON c.id = ca.customerid
    WHERE c.reference3 = p_reference3 AND so.trigger = p_trigger
    ORDER BY so.sequentialid
$$;

CREATE OR REPLACE FUNCTION sp_GetStandingOrdersByEmployerAndTrigger(p_employerid uuid, p_trigger integer)
RETURNS SETOF vfin_standingorders LANGUAGE sql STABLE AS $$
    SELECT so.* FROM vfin_standingorders so JOIN vfin_customeraccounts ca ON ca.id = so.beneficiarycustomeraccountid
        JOIN vfin_customers c ON c.id = ca.customerid
    WHERE c.employerid = p_employerid AND so.trigger = p_trigger
    ORDER BY so.sequentialid
$$;

CREATE OR REPLACE FUNCTION sp_GetPaginatedStandingOrdersByEmployerProductTrigger(p_employerid uuid, p_productid uuid,
    p_trigger integer, p_pagenumber integer, p_pagesize integer)
RETURNS SETOF vfin_standingorders LANGUAGE sql STABLE AS $$
    SELECT so.* FROM vfin_standingorders so JOIN vfin_customeraccounts ca ON ca.id = so.beneficiarycustomeraccountid
        JOIN vfin_customers c ON c.id = ca.customerid
    WHERE c.employerid = p_employerid AND ca.customeraccounttypetargetproductid = p_productid AND so.trigger = p_trigger
    ORDER BY so.sequentialid
    OFFSET GREATEST(p_pagenumber - 1, 0) * p_pagesize LIMIT p_pagesize
$$;

CREATE OR REPLACE FUNCTION sp_GetPaginatedStandingOrdersByCreditTypeProductTrigger(p_credittypeid uuid, p_productid uuid,
    p_trigger integer, p_pagenumber integer, p_pagesize integer)
RETURNS SETOF vfin_standingorders LANGUAGE sql STABLE AS $$
    SELECT so.* FROM vfin_standingorders so JOIN vfin_customeraccounts ca ON ca.id = so.beneficiarycustomeraccountid
    WHERE so.credittypeid = p_credittypeid AND ca.customeraccounttypetargetproductid = p_productid AND so.trigger = p_trigger
    ORDER BY so.sequentialid
    OFFSET GREATEST(p_pagenumber - 1, 0) * p_pagesize LIMIT p_pagesize
$$;

CREATE OR REPLACE FUNCTION sp_GetPaginatedStandingOrdersByProductTrigger(p_productid uuid, p_trigger integer,
    p_pagenumber integer, p_pagesize integer)
RETURNS SETOF vfin_standingorders LANGUAGE sql STABLE AS $$
    SELECT so.* FROM vfin_standingorders so JOIN vfin_customeraccounts ca ON ca.id = so.beneficiarycustomeraccountid
    WHERE ca.customeraccounttypetargetproductid = p_productid AND so.trigger = p_trigger
    ORDER BY so.sequentialid
    OFFSET GREATEST(p_pagenumber - 1, 0) * p_pagesize LIMIT p_pagesize
$$;

-- A credit batch's total: the principal and interest of its entries.
CREATE OR REPLACE FUNCTION sp_SumCreditBatchEntries(p_creditbatchid uuid)
RETURNS TABLE (total numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(principal + interest), 0) FROM vfin_creditbatchentries WHERE creditbatchid = p_creditbatchid
$$;

CREATE OR REPLACE FUNCTION sp_DeleteCreditBatchEntries(p_creditbatchid uuid)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM vfin_creditbatchentries WHERE creditbatchid = p_creditbatchid
$$;

-- Closing balances of G/L accounts; finds of customer accounts, alternate channels and loan cases.

-- Every G/L account with its closing balance as of the end date, as sp_GetGlAccountBalance computes it.
CREATE OR REPLACE FUNCTION sp_GetPostingPeriodGlAccountClosingBalances(p_enddate timestamp)
RETURNS TABLE (chartofaccountid uuid, accountcode integer, accountname text, balance numeric) LANGUAGE sql STABLE AS $$
    SELECT c.id, c.accountcode, c.accountname, b.balance
    FROM vfin_chartofaccounts c, sp_GetGlAccountBalance(c.id, p_enddate, 0) b
    ORDER BY c.accountcode
$$;

-- The accounts of a product, in the columns of CustomerAccountBulkCopyDTO.
CREATE OR REPLACE FUNCTION sp_FindCustomerAccountByTargetProductId(p_targetproductid uuid)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca
    WHERE ca.customeraccounttype_targetproductid = p_targetproductid
    ORDER BY ca.sequentialid
$$;

-- The accounts of a product held by the customers that carry the payroll number of the payroll number type.
CREATE OR REPLACE FUNCTION sp_FindCustomerAccountByTargetProductIdAndPayrollNumberType(p_targetproductid uuid,
    p_payrollnumbertypeid uuid, p_payrollnumber text)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca
    WHERE ca.customeraccounttype_targetproductid = p_targetproductid
      AND EXISTS (SELECT 1 FROM vfin_payrollnumbers pn WHERE pn.customerid = ca.customerid
                  AND pn.payrollnumbertypeid = p_payrollnumbertypeid AND pn.reference = p_payrollnumber)
    ORDER BY ca.sequentialid
$$;

-- The accounts of a product held by the customers that the credit type is registered for.
CREATE OR REPLACE FUNCTION sp_GetCustomerAccountsByCreditTypeAndProduct(p_credittypeid uuid, p_productid uuid)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca
    WHERE ca.customeraccounttype_targetproductid = p_productid
      AND EXISTS (SELECT 1 FROM vfin_customercredittypes cct WHERE cct.customerid = ca.customerid AND cct.credittypeid = p_credittypeid)
    ORDER BY ca.sequentialid
$$;

-- A customer's accounts of a product.
CREATE OR REPLACE FUNCTION sp_GetCustomerAccountsByCustomerAndProduct(p_customerid uuid, p_productid uuid)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT * FROM sp_FindCustomerAccountByTargetProductIdAndCustomerId(p_productid, p_customerid)
$$;

-- The accounts of a loan product whose loan case is recovered through the credit type, or, for an account whose
-- loan case names no credit type, whose customer the credit type is registered for.
CREATE OR REPLACE FUNCTION sp_FindCustomerLoanAccountsGivenCreditTypeAndLoanProduct(p_credittypeid uuid, p_loanproductid uuid)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca LEFT JOIN vfin_loancases lc ON lc.id = ca.loancaseid
    WHERE ca.customeraccounttype_targetproductid = p_loanproductid
      AND (lc.credittypeid = p_credittypeid
           OR (lc.credittypeid IS NULL AND EXISTS (SELECT 1 FROM vfin_customercredittypes cct
                                                  WHERE cct.customerid = ca.customerid AND cct.credittypeid = p_credittypeid)))
    ORDER BY ca.sequentialid
$$;

-- The accounts of a product held by the employer's customers, one page of them (page numbers from 1) when a page
-- size is given.
CREATE OR REPLACE FUNCTION sp_GetPaginatedCustomerAccountsByEmployerAndProduct(p_employerid uuid, p_productid uuid,
    p_pagenumber integer, p_pagesize integer)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT ca.*
    FROM customeraccountbulkcopies ca JOIN vfin_customers c ON c.id = ca.customerid
    WHERE c.employerid = p_employerid AND ca.customeraccounttype_targetproductid = p_productid
    ORDER BY ca.sequentialid
    OFFSET GREATEST(p_pagenumber - 1, 0) * p_pagesize LIMIT p_pagesize
$$;

-- The employer's customers' accounts of a loan product: all the pages of the find above.
CREATE OR REPLACE FUNCTION sp_FindCustomerLoanAccountsGivenEmployerAndLoanProduct(p_employerid uuid, p_loanproductid uuid)
RETURNS SETOF customeraccountbulkcopies LANGUAGE sql STABLE AS $$
    SELECT * FROM sp_GetPaginatedCustomerAccountsByEmployerAndProduct(p_employerid, p_loanproductid, 1, NULL)
$$;

-- The alternate channels of a type that carry the reference as their card number (a card's number, a mobile
-- banking phone number), in the columns of AlternateChannelQueryableDTO; the description is that of the type's
-- configuration.
CREATE OR REPLACE FUNCTION sp_FindAlternateChannelsByReferenceAndType(p_reference text, p_type integer)
RETURNS TABLE (id uuid, customeraccountid uuid, type integer, description text, dailylimit numeric, islocked boolean,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT ac.id, ac.customeraccountid, ac.type,
        (SELECT acc.description FROM vfin_alternatechannelconfigurations acc WHERE acc.type = ac.type LIMIT 1),
        ac.dailylimit, ac.islocked, ac.createdby, ac.createddate
    FROM vfin_alternatechannels ac
    WHERE ac.cardnumber = p_reference AND ac.type = p_type
    ORDER BY ac.sequentialid
$$;

-- A customer's latest loan case of the loan product, with the monthly payback amount that it commits the customer
-- to, in the columns of LoanCaseDTO.
CREATE OR REPLACE FUNCTION sp_GetMonthlyAbility(p_customerid uuid, p_loanproductid uuid)
RETURNS TABLE (id uuid, serialnumber integer, parentid uuid, branchid uuid, customerid uuid, loanproductid uuid,
    loanproductcode integer, loanproductdescription text, documentreferencenumber text, reference text, remarks text,
    amountapplied numeric, appraisedamount numeric, approvedamount numeric, disbursedamount numeric,
    disburseddate timestamp, audittopupamount numeric, monthlypaybackamount numeric,
    loaninterestannualpercentagerate double precision, loaninterestchargemode integer, loaninterestrecoverymode integer,
    loaninterestcalculationmode integer, loanregistrationterminmonths integer,
    loanregistrationpaymentfrequencyperyear integer, loanregistrationgraceperiod integer,
    loanregistrationroundingtype integer, loanregistrationminimuminterestamount numeric,
    loanregistrationloanproductsection integer, loanregistrationmicrocredit boolean,
    loanregistrationchargedeductiblesfee boolean, loanregistrationrebasepaymentduedate boolean,
    loanregistrationpermitpartialoffsetting boolean, status integer, createdby text, createddate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT lc.id, lc.serialnumber, lc.parentid, lc.branchid, lc.customerid, lc.loanproductid,
        lp.code, lp.description, lc.documentreferencenumber, lc.reference, lc.remarks,
        lc.amountapplied, lc.appraisedamount, lc.approvedamount, lc.disbursedamount,
        lc.disburseddate, lc.audittopupamount, lc.monthlypaybackamount,
        lc.loaninterestannualpercentagerate, lc.loaninterestchargemode, lc.loaninterestrecoverymode,
        lc.loaninterestcalculationmode, lc.loanregistrationterminmonths,
        lc.loanregistrationpaymentfrequencyperyear, lc.loanregistrationgraceperiod,
        lc.loanregistrationroundingtype, lc.loanregistrationminimuminterestamount,
        lc.loanregistrationloanproductsection, lc.loanregistrationmicrocredit,
        lc.loanregistrationchargedeductiblesfee, lc.loanregistrationrebasepaymentduedate,
        lc.loanregistrationpermitpartialoffsetting, lc.status, lc.createdby, lc.createddate
    FROM vfin_loancases lc JOIN vfin_loanproducts lp ON lp.id = lc.loanproductid
    WHERE lc.customerid = p_customerid AND lc.loanproductid = p_loanproductid
    ORDER BY lc.createddate DESC, lc.sequentialid DESC
    LIMIT 1
$$;

-- The amount disbursed on the loan product's loan cases of the branch with a disbursement date between the start and
-- end dates.
CREATE OR REPLACE FUNCTION sp_GetDisbursedLoanCasesValue(p_loanproductid uuid, p_branchid uuid, p_startdate timestamp,
    p_enddate timestamp)
RETURNS TABLE (value numeric) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(SUM(lc.disbursedamount), 0)
    FROM vfin_loancases lc
    WHERE lc.loanproductid = p_loanproductid AND lc.branchid = p_branchid
      AND lc.disburseddate BETWEEN p_startdate AND p_enddate
$$;
