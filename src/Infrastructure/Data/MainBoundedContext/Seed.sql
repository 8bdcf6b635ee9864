-- Reference rows that the jobs read and that no service here writes, loaded once when the schema is created.
SELECT 1;
