/*
 * Holds one raw imported row as up to eighteen string columns, with its record number and remarks.
 * BatchImportParseInfo collects these rows in MismatchedCollection.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO
{
    public class BatchImportEntryWrapper
    {
        /// <summary>
        /// Columns are declared in text order: Column1, then Column10 to Column18, then Column2 to
        /// Column9. The numbers, not the declaration order, tell which column is which.
        /// </summary>
        public string Column1 { get; set; }

        public string Column10 { get; set; }

        public string Column11 { get; set; }

        public string Column12 { get; set; }

        public string Column13 { get; set; }

        public string Column14 { get; set; }

        public string Column15 { get; set; }

        public string Column16 { get; set; }

        public string Column17 { get; set; }

        public string Column18 { get; set; }

        public string Column2 { get; set; }

        public string Column3 { get; set; }

        public string Column4 { get; set; }

        public string Column5 { get; set; }

        public string Column6 { get; set; }

        public string Column7 { get; set; }

        public string Column8 { get; set; }

        public string Column9 { get; set; }

        public long RecordNumber { get; set; }

        public string Remarks { get; set; }
    }
}
