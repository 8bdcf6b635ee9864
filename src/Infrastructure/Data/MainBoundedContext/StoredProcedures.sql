-- The stored procedures that the services call through the SQL Server stand-in, as PostgreSQL functions named as the
-- code calls them. `EXEC sp_x @a, @b` reaches PostgreSQL as `SELECT * FROM sp_x(a, b)`: each function takes the
-- EXEC's arguments in their order and returns the columns that its C# caller maps onto. Run at every start.

-- Balances and finds of customer accounts, customers and G/L accounts.


-- Entry totals and deletes of batches.


-- Dividends, income and credit scores; users.

SELECT 1;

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

-- The end-of-year dividends of a posting period: each customer's investment accounts' balances on the period's last
-- day (their entries on the product's G/L account, credits positive) at their products' annual yields, summed and
-- rounded to cents. Replaces the period's earlier computations with one row per customer whose dividend is above 0,
-- and answers how many it wrote.
CREATE OR REPLACE FUNCTION sp_EndOfYearDividendComputation(p_postingperiodid uuid)
RETURNS TABLE (computations integer) LANGUAGE sql AS $$
    DELETE FROM vfin_dividendcomputations WHERE postingperiodid = p_postingperiodid;
    WITH dividends AS (
        SELECT ca.customerid, ROUND(SUM(je.amount * ip.annualpercentageyield / 100), 2) AS amount
        FROM vfin_postingperiods pp, vfin_customeraccounts ca
            JOIN vfin_investmentproducts ip ON ip.id = ca.customeraccounttypetargetproductid AND ca.customeraccounttypeproductcode = 3
            JOIN vfin_journalentries je ON je.customeraccountid = ca.id AND je.chartofaccountid = ip.chartofaccountid
        WHERE pp.id = p_postingperiodid
          AND COALESCE(je.valuedate, je.createddate)::date <= pp.duration_enddate::date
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
-- balance (entries on the product's G/L account) and the interest payable (entries on the product's interest payable
-- G/L account), credits positive.
CREATE OR REPLACE FUNCTION sp_SuperSaver(p_customerid uuid, p_productid uuid)
RETURNS TABLE (customeraccountid uuid, bookbalance numeric, interestpayable numeric) LANGUAGE sql STABLE AS $$
    SELECT ca.id,
        COALESCE(SUM(je.amount) FILTER (WHERE je.chartofaccountid = sp.chartofaccountid), 0),
        COALESCE(SUM(je.amount) FILTER (WHERE je.chartofaccountid = sp.interestpayablechartofaccountid), 0)
    FROM vfin_customeraccounts ca
        JOIN vfin_savingsproducts sp ON sp.id = ca.customeraccounttypetargetproductid AND ca.customeraccounttypeproductcode = 1
        LEFT JOIN vfin_journalentries je ON je.customeraccountid = ca.id
    WHERE ca.customerid = p_customerid AND sp.id = p_productid
    GROUP BY ca.id, ca.customeraccounttypesequencenumber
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
