-- The stored procedures that the services call through the SQL Server stand-in, as PostgreSQL functions named as the
-- code calls them. `EXEC sp_x @a, @b` reaches PostgreSQL as `SELECT * FROM sp_x(a, b)`: each function takes the
-- EXEC's arguments in their order and returns the columns that its C# caller maps onto. Run at every start.

-- Balances and finds of customer accounts, customers and G/L accounts.


-- Entry totals and deletes of batches.


-- Dividends, income and credit scores; users.

SELECT 1;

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
