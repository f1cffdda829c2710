/*
 * Checks the record and scenario model types and the RecordDescription control on their own,
 * without the main window. The two RecordDescription tests show the control in a plain form, edit
 * its grids through Driver.Choose and read the results back from the control's Record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HttpRider.Tests
{
    public class ModelTests
    {
        private static HttpRecord Record(string method, params KeyValuePair<string, string>[] requestHeaders)
        {
            return new HttpRecord(new Uri("http://127.0.0.1/page?q=1"), new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("q", "1") }, method,
                requestHeaders.ToList(), "p=2", new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("p", "2") }, 200, null, "<html/>");
        }

        [Fact]
        public void ClonedRecordAndScenarioAreIndependentCopies()
        {
            var record = Record("POST");
            // Clearing the copy's lists has to leave the original with its one query pair and one
            // post pair, so Clone gives the copy lists of its own while keeping the Id.
            var copy = (HttpRecord)record.Clone();
            copy.QueryData.Clear();
            copy.PostData.Clear();

            Assert.Equal(record.Id, copy.Id);
            Assert.Single(record.QueryData);
            Assert.Single(record.PostData);
            // A null list on the original stays null in the copy.
            Assert.Null(copy.ResponseHeaders);

            var table = new DataTable();
            table.Columns.Add("F1");
            table.Rows.Add("alice");
            var scenario = new HttpScenario(new List<HttpRecord> { record }, table);
            // The scenario copy gets its own record list, its own record objects and its own
            // table. Clearing each of them leaves the original list holding the same record with
            // its query pair, and the original table with its one row.
            var scenarioCopy = (HttpScenario)scenario.Clone();
            scenarioCopy.HttpRecords[0].QueryData.Clear();
            scenarioCopy.HttpRecords.Clear();
            scenarioCopy.DataSource.Rows.Clear();

            Assert.Same(record, scenario.HttpRecords.Single());
            Assert.Single(record.QueryData);
            Assert.Equal(1, table.Rows.Count);
            // A scenario made without arguments starts with an empty, non-null record list.
            Assert.Empty(new HttpScenario().HttpRecords);
        }

        [Fact]
        public void OnlyAnAjaxDeltaRequestIsAjax()
        {
            // The x-microsoftajax header with Delta=true gives true; an Accept header gives false,
            // and so do null request headers, without throwing.
            Assert.True(Record("POST", new KeyValuePair<string, string>("x-microsoftajax", "Delta=true")).IsAjax);
            Assert.False(Record("POST", new KeyValuePair<string, string>("Accept", "text/html")).IsAjax);
            Assert.False(new HttpRecord(new Uri("http://127.0.0.1/"), null, "GET", null, null, null, 0, null, null).IsAjax);
        }

        [Fact]
        public void RecordDescriptionHidesThePostGridOfAGet()
        {
            using (var form = new Form())
            {
                var description = new RecordDescription();
                form.Controls.Add(description);
                description.Populate(null, Record("GET"));
                // The form is shown and messages are pumped before the asserts, because a
                // control's Visible reads false while its parent is hidden, which would make the
                // false checks meaningless.
                form.Show();
                Application.DoEvents();

                Assert.False(description.Controls.Find("dataGridViewPostData", true)[0].Visible);
                Assert.False(description.Controls.Find("textBoxBodyRequest", true)[0].Visible);
                // For a GET, the parameters table is expected to keep two rows, and the response
                // body is still shown.
                Assert.Equal(2, ((TableLayoutPanel)description.Controls.Find("tableLayoutPanelParameters", true)[0]).RowCount);
                Assert.Equal("<html/>", description.Controls.Find("textBoxBodyResponse", true)[0].Text);
            }
        }

        [Fact]
        public void RecordDescriptionWritesEditedCellsBackIntoItsRecord()
        {
            using (var form = new Form())
            {
                var description = new RecordDescription { Dock = DockStyle.Fill };
                form.Controls.Add(description);
                // Populate gets a table with column F1 as its data source; the post cell below is
                // set to [DataSource.F1], a name built from that column.
                var table = new DataTable();
                table.Columns.Add("F1");
                description.Populate(table, Record("POST"));
                form.Show();
                Application.DoEvents();

                var query = (DataGridView)description.Controls.Find("dataGridViewQueryData", true)[0];
                // Choose edits column 1 of row 0 through the cell's combo and then ends the edit,
                // which is when the value is expected to reach the record.
                Driver.Choose(query, 0, "typed value");
                Driver.Choose((DataGridView)description.Controls.Find("dataGridViewPostData", true)[0], 0, "[DataSource.F1]");

                // Both edits have to show in description.Record's pairs, not only in the grids.
                Assert.Equal("typed value", description.Record.QueryData.Single().Value);
                Assert.Equal("[DataSource.F1]", description.Record.PostData.Single().Value);
            }
        }
    }
}
