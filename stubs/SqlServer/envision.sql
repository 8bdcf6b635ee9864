-- The stand-in database of enVision, the document-management product outside this program: the documents table and the
-- one procedure that EnVisionAppService reads, sp_GetPaginatedEnVisionDocuments, as a PostgreSQL function. Loaded by .ci/stubs.
CREATE TABLE documents (documenttreeid integer, documentid integer, originalfilename text, parentdocumentid integer, documentdefinitionid integer,
  documenttype text, idnumber text);

-- A page of documents (pagenumber counts from 1), in the order the caller reads the columns, each as a string, then the
-- total count: two result sets, as two cursors.
CREATE OR REPLACE FUNCTION sp_GetPaginatedEnVisionDocuments(pagenumber integer, pagesize integer)
RETURNS SETOF refcursor
LANGUAGE plpgsql AS $$
DECLARE page refcursor := 'page'; total refcursor := 'total';
BEGIN
  OPEN page FOR
    SELECT d.documenttreeid::text, d.documentid::text, d.originalfilename, d.parentdocumentid::text, d.documentdefinitionid::text, d.documenttype, d.idnumber
    FROM documents d
    ORDER BY d.documenttreeid, d.documentid
    LIMIT pagesize OFFSET pagesize * (pagenumber - 1);
  RETURN NEXT page;
  OPEN total FOR SELECT count(*)::integer FROM documents;
  RETURN NEXT total;
END
$$;
