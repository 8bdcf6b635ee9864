-- The stored procedures that the services call through the SQL Server stand-in, as PostgreSQL functions named as the
-- code calls them. `EXEC sp_x @a, @b` reaches PostgreSQL as `SELECT * FROM sp_x(a, b)`: each function takes the
-- EXEC's arguments in their order and returns the columns that its C# caller maps onto. Run at every start.

-- Balances and finds of customer accounts, customers and G/L accounts.


-- Entry totals and deletes of batches.


-- Dividends, income and credit scores; users.

SELECT 1;
