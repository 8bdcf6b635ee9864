-- The stored procedures that the services call through the SQL Server stand-in, as PostgreSQL functions named as the
-- code calls them. `EXEC sp_x @a, @b` reaches PostgreSQL as `SELECT * FROM sp_x(a, b)`: each function takes the
-- EXEC's arguments in their order and returns the columns that its C# caller maps onto. Run at every start.

-- Balances and finds of customer accounts, customers and G/L accounts.


-- Entry totals and deletes of batches.


-- Dividends, income and credit scores; users.

SELECT 1;

-- Closing balances of G/L accounts; finds of customer accounts, alternate channels and loan cases.

-- Every G/L account with its closing balance as of the end date: the sum of its journal entries (credits positive)
-- with a value date (the entry's, or its created date when it had none) up to that date.
CREATE OR REPLACE FUNCTION sp_GetPostingPeriodGlAccountClosingBalances(p_enddate timestamp)
RETURNS TABLE (chartofaccountid uuid, accountcode integer, accountname text, balance numeric) LANGUAGE sql STABLE AS $$
    SELECT c.id, c.accountcode, c.accountname, COALESCE(SUM(je.amount), 0)
    FROM vfin_chartofaccounts c
        LEFT JOIN vfin_journalentries je ON je.chartofaccountid = c.id
            AND (p_enddate IS NULL OR COALESCE(je.valuedate, je.createddate) <= p_enddate)
    GROUP BY c.id, c.accountcode, c.accountname
    ORDER BY c.accountcode
$$;

-- The accounts of a product, in the columns of CustomerAccountBulkCopyDTO.
CREATE OR REPLACE FUNCTION sp_FindCustomerAccountByTargetProductId(p_targetproductid uuid)
RETURNS TABLE (id uuid, customerid uuid, branchid uuid, loancaseid uuid, customeraccounttype_productcode integer,
    customeraccounttype_targetproductid uuid, customeraccounttype_sequencenumber integer, remarks text, status integer,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT ca.id, ca.customerid, ca.branchid, ca.loancaseid, ca.customeraccounttypeproductcode,
        ca.customeraccounttypetargetproductid, ca.customeraccounttypesequencenumber, ca.remarks, ca.status,
        ca.createdby, ca.createddate
    FROM vfin_customeraccounts ca
    WHERE ca.customeraccounttypetargetproductid = p_targetproductid
    ORDER BY ca.sequentialid
$$;

-- The accounts of a product held by the customers that carry the payroll number of the payroll number type.
CREATE OR REPLACE FUNCTION sp_FindCustomerAccountByTargetProductIdAndPayrollNumberType(p_targetproductid uuid,
    p_payrollnumbertypeid uuid, p_payrollnumber text)
RETURNS TABLE (id uuid, customerid uuid, branchid uuid, loancaseid uuid, customeraccounttype_productcode integer,
    customeraccounttype_targetproductid uuid, customeraccounttype_sequencenumber integer, remarks text, status integer,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT ca.id, ca.customerid, ca.branchid, ca.loancaseid, ca.customeraccounttypeproductcode,
        ca.customeraccounttypetargetproductid, ca.customeraccounttypesequencenumber, ca.remarks, ca.status,
        ca.createdby, ca.createddate
    FROM vfin_customeraccounts ca
    WHERE ca.customeraccounttypetargetproductid = p_targetproductid
      AND EXISTS (SELECT 1 FROM vfin_payrollnumbers pn WHERE pn.customerid = ca.customerid
                  AND pn.payrollnumbertypeid = p_payrollnumbertypeid AND pn.reference = p_payrollnumber)
    ORDER BY ca.sequentialid
$$;

-- The accounts of a product held by the customers that the credit type is registered for.
CREATE OR REPLACE FUNCTION sp_GetCustomerAccountsByCreditTypeAndProduct(p_credittypeid uuid, p_productid uuid)
RETURNS TABLE (id uuid, customerid uuid, branchid uuid, loancaseid uuid, customeraccounttype_productcode integer,
    customeraccounttype_targetproductid uuid, customeraccounttype_sequencenumber integer, remarks text, status integer,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT ca.id, ca.customerid, ca.branchid, ca.loancaseid, ca.customeraccounttypeproductcode,
        ca.customeraccounttypetargetproductid, ca.customeraccounttypesequencenumber, ca.remarks, ca.status,
        ca.createdby, ca.createddate
    FROM vfin_customeraccounts ca
    WHERE ca.customeraccounttypetargetproductid = p_productid
      AND EXISTS (SELECT 1 FROM vfin_customercredittypes cct WHERE cct.customerid = ca.customerid AND cct.credittypeid = p_credittypeid)
    ORDER BY ca.sequentialid
$$;

-- A customer's accounts of a product.
CREATE OR REPLACE FUNCTION sp_GetCustomerAccountsByCustomerAndProduct(p_customerid uuid, p_productid uuid)
RETURNS TABLE (id uuid, customerid uuid, branchid uuid, loancaseid uuid, customeraccounttype_productcode integer,
    customeraccounttype_targetproductid uuid, customeraccounttype_sequencenumber integer, remarks text, status integer,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT ca.id, ca.customerid, ca.branchid, ca.loancaseid, ca.customeraccounttypeproductcode,
        ca.customeraccounttypetargetproductid, ca.customeraccounttypesequencenumber, ca.remarks, ca.status,
        ca.createdby, ca.createddate
    FROM vfin_customeraccounts ca
    WHERE ca.customerid = p_customerid AND ca.customeraccounttypetargetproductid = p_productid
    ORDER BY ca.customeraccounttypesequencenumber
$$;

-- The accounts of a loan product whose loan case is recovered through the credit type, or, for an account whose
-- loan case names no credit type, whose customer the credit type is registered for.
CREATE OR REPLACE FUNCTION sp_FindCustomerLoanAccountsGivenCreditTypeAndLoanProduct(p_credittypeid uuid, p_loanproductid uuid)
RETURNS TABLE (id uuid, customerid uuid, branchid uuid, loancaseid uuid, customeraccounttype_productcode integer,
    customeraccounttype_targetproductid uuid, customeraccounttype_sequencenumber integer, remarks text, status integer,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT ca.id, ca.customerid, ca.branchid, ca.loancaseid, ca.customeraccounttypeproductcode,
        ca.customeraccounttypetargetproductid, ca.customeraccounttypesequencenumber, ca.remarks, ca.status,
        ca.createdby, ca.createddate
    FROM vfin_customeraccounts ca LEFT JOIN vfin_loancases lc ON lc.id = ca.loancaseid
    WHERE ca.customeraccounttypetargetproductid = p_loanproductid
      AND (lc.credittypeid = p_credittypeid
           OR (lc.credittypeid IS NULL AND EXISTS (SELECT 1 FROM vfin_customercredittypes cct
                                                  WHERE cct.customerid = ca.customerid AND cct.credittypeid = p_credittypeid)))
    ORDER BY ca.sequentialid
$$;

-- The accounts of a product held by the employer's customers, one page of them (page numbers from 1) when a page
-- size is given.
CREATE OR REPLACE FUNCTION sp_GetPaginatedCustomerAccountsByEmployerAndProduct(p_employerid uuid, p_productid uuid,
    p_pagenumber integer, p_pagesize integer)
RETURNS TABLE (id uuid, customerid uuid, branchid uuid, loancaseid uuid, customeraccounttype_productcode integer,
    customeraccounttype_targetproductid uuid, customeraccounttype_sequencenumber integer, remarks text, status integer,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
    SELECT ca.id, ca.customerid, ca.branchid, ca.loancaseid, ca.customeraccounttypeproductcode,
        ca.customeraccounttypetargetproductid, ca.customeraccounttypesequencenumber, ca.remarks, ca.status,
        ca.createdby, ca.createddate
    FROM vfin_customeraccounts ca JOIN vfin_customers c ON c.id = ca.customerid
    WHERE c.employerid = p_employerid AND ca.customeraccounttypetargetproductid = p_productid
    ORDER BY ca.sequentialid
    OFFSET GREATEST(COALESCE(p_pagenumber, 1) - 1, 0) * COALESCE(p_pagesize, 0) LIMIT p_pagesize
$$;

-- The employer's customers' accounts of a loan product: all the pages of the find above.
CREATE OR REPLACE FUNCTION sp_FindCustomerLoanAccountsGivenEmployerAndLoanProduct(p_employerid uuid, p_loanproductid uuid)
RETURNS TABLE (id uuid, customerid uuid, branchid uuid, loancaseid uuid, customeraccounttype_productcode integer,
    customeraccounttype_targetproductid uuid, customeraccounttype_sequencenumber integer, remarks text, status integer,
    createdby text, createddate timestamp) LANGUAGE sql STABLE AS $$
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
