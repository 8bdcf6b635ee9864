-- The stand-in database of Case360, the document-management product outside this program: only the tables and columns
-- that Case360AppService reads and writes, in the schema dbo that its statements name. Loaded by .ci/stubs.
CREATE SCHEMA dbo;

CREATE TABLE dbo.cf_memberfile (casefolderid numeric(18, 0), app_status text, doc_no integer, doc_notx text, fosa_accountno text, mapno text,
  mw_groupcode text, mw_idno text, mw_memberno text, mw_name text, branch text);

CREATE TABLE dbo.cf_groupfile (casefolderid numeric(18, 0), app_status text, doc_no integer, doc_notx text, fosa_accountno text, mapno text,
  mw_groupcode text, mw_idno text, mw_memberno text, mw_name text, branch text);

-- SQL Server's COUNT(*) is an int and so is its SUM, which the pending count reads as one; PostgreSQL's SUM of COUNT(*)
-- is numeric. This SUM over bigint, found before pg_catalog's, gives the int back.
CREATE FUNCTION dbo.sum_int(integer, bigint) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT CASE WHEN $2 IS NULL THEN $1 ELSE coalesce($1, 0) + $2::integer END $$;
CREATE AGGREGATE dbo.sum(bigint) (SFUNC = dbo.sum_int, STYPE = integer);
ALTER DATABASE :"DBNAME" SET search_path = dbo, pg_catalog, public;
