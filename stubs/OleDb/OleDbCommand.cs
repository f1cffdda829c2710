// Stand-in for the OLE DB providers that Mono lacks: runs SELECT * FROM [name] over a CSV file or an Excel sheet.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExcelDataReader;
using Microsoft.VisualBasic.FileIO;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : IDisposable
    {
        private static readonly Regex SelectAll = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+\[(?<name>[^\]]+)\]\s*;?\s*$", RegexOptions.IgnoreCase);
        private OleDbConnection connection;

        internal OleDbCommand(OleDbConnection connection)
        {
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public OleDbDataReader ExecuteReader()
        {
            var match = SelectAll.Match(this.CommandText ?? string.Empty);
            if (!match.Success)
            {
                // Only this one query shape is run; any other command text throws. The Jet
                // provider would run any SQL it supports.
                throw new NotSupportedException("Only queries of the form SELECT * FROM [name] are served here.");
            }

            var properties = this.connection.Setting("Extended Properties");
            var rows = properties.StartsWith("text", StringComparison.OrdinalIgnoreCase)
                ? ReadCsv(Path.Combine(this.connection.Setting("Data Source"), match.Groups["name"].Value))
                : properties.StartsWith("Excel 8.0", StringComparison.OrdinalIgnoreCase)
                    ? ReadSheet(this.connection.Setting("Data Source"), match.Groups["name"].Value.TrimEnd('$'))
                    : null;
            if (rows == null)
            {
                throw new NotSupportedException(string.Format("The extended properties '{0}' are not served here: only text or Excel 8.0.", properties));
            }

            // HDR=Yes, the default, takes the column names from the first row; HDR=No names them F1, F2, ...
            bool header = !Regex.IsMatch(properties, @"HDR\s*=\s*No", RegexOptions.IgnoreCase);
            var table = new DataTable(match.Groups["name"].Value);
            int width = rows.Count == 0 ? 0 : rows.Max(r => r.Length);
            for (int i = 0; i < width; i++)
            {
                var name = header && rows[0].Length > i && rows[0][i] != null && !string.IsNullOrEmpty(rows[0][i].ToString()) ? rows[0][i].ToString() : "F" + (i + 1);
                // Columns.Add with just a name makes a string column, so every cell, including
                // Excel numbers and dates, is stored as text. Jet instead guesses numeric and date
                // column types from the rows.
                table.Columns.Add(table.Columns.Contains(name) ? "F" + (i + 1) : name);
            }
            foreach (var row in rows.Skip(header ? 1 : 0))
            {
                table.Rows.Add(row.Select(o => o ?? DBNull.Value).ToArray());
            }
            return new OleDbDataReader(table);
        }

        private static List<object[]> ReadCsv(string path)
        {
            using (var parser = new TextFieldParser(path))
            {
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                var rows = new List<object[]>();
                while (!parser.EndOfData)
                {
                    rows.Add(parser.ReadFields());
                }
                return rows;
            }
        }

        private static List<object[]> ReadSheet(string path, string sheet)
        {
            using (var stream = File.OpenRead(path))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    if (string.Equals(reader.Name, sheet, StringComparison.OrdinalIgnoreCase))
                    {
                        var rows = new List<object[]>();
                        while (reader.Read())
                        {
                            rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                        }
                        return rows;
                    }
                }
                while (reader.NextResult());
            }
            throw new ArgumentException(string.Format("The sheet '{0}' is not in {1}.", sheet, path));
        }

        public void Dispose()
        {
        }
    }

    // the loaded table; bound as a list it shows the table's columns
    public sealed class OleDbDataReader : IListSource
    {
        private DataTable table;

        internal OleDbDataReader(DataTable table)
        {
            this.table = table;
        }

        public bool ContainsListCollection
        {
            get { return false; }
        }

        public IList GetList()
        {
            // Binding gets the whole loaded table at once. This class has no Read or field access,
            // unlike the real OleDbDataReader, which is a forward-only reader advanced row by row
            // with Read.
            return this.table.DefaultView;
        }
    }
}
