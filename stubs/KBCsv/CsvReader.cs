// Stand-in for the CSV reader of Kent.Boogaart.KBCsv, which is not served on NuGet for .NET Framework 4.8:
// the members the callers use (CsvReader, ReadHeaderRecord, HasMoreRecords, ReadDataRecord, RecordNumber,
// DataRecord), handing the parsing on to CsvHelper's CsvParser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;

namespace Kent.Boogaart.KBCsv
{
    public class CsvReader : IDisposable
    {
        private readonly CsvParser _parser;

        private string[] _next;

        public CsvReader(TextReader textReader)
        {
            _parser = new CsvParser(textReader, CultureInfo.InvariantCulture);
            _next = _parser.Read();
        }

        public CsvReader(Stream stream)
            : this(new StreamReader(stream))
        {
        }

        public bool HasMoreRecords
        {
            get { return _next != null; }
        }

        /// <summary>
        /// The number of records read so far (the header included).
        /// </summary>
        public long RecordNumber { get; private set; }

        public HeaderRecord ReadHeaderRecord()
        {
            var values = Take();

            return values == null ? null : new HeaderRecord(values);
        }

        public DataRecord ReadDataRecord()
        {
            var values = Take();

            return values == null ? null : new DataRecord(values);
        }

        public void Dispose()
        {
            _parser.Dispose();
        }

        private string[] Take()
        {
            var values = _next;

            if (values != null)
            {
                RecordNumber++;
                _next = _parser.Read();
            }

            return values;
        }
    }

    public class DataRecord
    {
        private readonly IList<string> _values;

        public DataRecord(IList<string> values)
        {
            _values = values;
        }

        public int Count
        {
            get { return _values.Count; }
        }

        public string this[int index]
        {
            get { return _values[index]; }
        }
    }

    public class HeaderRecord : DataRecord
    {
        public HeaderRecord(IList<string> values)
            : base(values)
        {
        }
    }
}
