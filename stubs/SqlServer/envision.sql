-- The stand-in database of enVision, the document-management product outside this program: the documents table and the
-- one procedure that EnVisionAppService reads, sp_GetPaginatedEnVisionDocuments, as a PostgreSQL function. Loaded by .ci/stubs.
CREATE TABLE documents (documenttreeid integer, documentid integer, originalfilename text, parentdocumentid integer, documentdefinitionid integer,
  documenttype text, idnumber text);

-- A page of documents (pagenumber counts from 1), in the order the caller reads the columns, each as a string.
CREATE OR REPLACE FUNCTION sp_GetPaginatedEnVisionDocuments(pagenumber integer, pagesize integer)
RETURNS TABLE (documenttreeid text, documentid text, originalfilename text, parentdocumentid text, documentdefinitionid text, documenttype text, idnumber text)
LANGUAGE sql AS $$
  SELECT d.documenttreeid::text, d.documentid::text, d.originalfilename, d.parentdocumentid::text, d.documentdefinitionid::text, d.documenttype, d.idnumber
  FROM documents d
  ORDER BY d.documenttreeid, d.documentid
  LIMIT pagesize OFFSET pagesize * (pagenumber - 1)
$$;
