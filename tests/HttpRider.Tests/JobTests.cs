/*
 * Drives the main window through a Driver, one job per test, page by page: Startup, Data source,
 * Record, Design, then the page the stress test is run from. Each test asserts on page names,
 * button texts, control contents and the HttpScenario that Main keeps in a private field. Tests
 * that record pair a Site with the Driver and send traffic through the recording proxy with
 * Browse, so what was listed and stored can be compared with what the site received. Scenario
 * files and CSV folders go under the temp path. File dialogs and messages are answered by the
 * Driver's timer, which has to be started before the click that opens them, because PerformClick
 * only returns once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Gui.Wizard;
using XPExplorerBar;
using Xunit;

namespace HttpRider.Tests
{
    /// <summary>
    /// One test a job, through the main window.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Checks the page the window opens on and the defaults it shows, with the window built in
        /// a domain apart from the other tests.
        /// </summary>
        [Fact]
        public void StartOpensTheStartupPageWithItsHeaderIconAndConfiguredDefaults()
        {
            // a domain of its own: under Mono, the first HttpUtility.HtmlDecode (a recorded POST)
            // swaps the domain's settings for the web ones
            var domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // StartProbe derives from MarshalByRefObject, so CreateInstanceAndUnwrap hands
                // back a proxy and Open runs inside the new domain; only the returned string array
                // comes back.
                var start = (StartProbe)domain.CreateInstanceAndUnwrap(typeof(StartProbe).Assembly.FullName, typeof(StartProbe).FullName);
                // The expected values follow Open's order: the visible page, the header title,
                // whether the description holds the intro sentence, whether the header image and
                // the window icon are set, then threads 2, timeout 10 and the not-allow filter
                // text.
                Assert.Equal(new[] { "wizardPageStartup", "Startup", "True", "True", "True", "2", "10", "excluded" }, start.Open());
            }
            finally
            {
                // Unloading in finally drops the domain, and whatever settings it picked up, even
                // when the assertion fails.
                AppDomain.Unload(domain);
            }
        }

        public class StartProbe : MarshalByRefObject
        {
            public string[] Open()
            {
                // The Driver is made and disposed inside the probe's domain, so the window is
                // never created in the test runner's own domain.
                using (var app = new Driver())
                {
                    var header = app.Control<Header>("headerStartup");
                    return new[]
                    {
                        app.Page.Name, header.Title, header.Description.Contains("Http Rider is a http stress tool").ToString(), (header.Image != null).ToString(), (app.Main.Icon != null).ToString(),
                        app.Control<NumericUpDown>("numericUpDownConcurrentThreads").Text, app.Control<NumericUpDown>("numericUpDownRequestTimeout").Text, app.Control<TextBox>("textBoxNotAllowRegexFilter").Text,
                    };
                }
            }
        }

        /// <summary>
        /// From Startup with its default choice, Next creates the scenario and shows Data source;
        /// with no data picked, the button offers Skip, where &amp; marks the access key.
        /// </summary>
        [Fact]
        public void NewScenarioGoesToTheDataSourcePageOfferingSkip()
        {
            using (var app = new Driver())
            {
                app.Next();

                Assert.Equal("wizardPageDataSource", app.Page.Name);
                Assert.Equal("S&kip >", app.Control<Button>("btnNext").Text);
                Assert.NotNull(app.Field<HttpScenario>("httpScenario"));
                // Skipping leads to Record, where Next stays disabled while nothing has been
                // recorded.
                app.Next();
                Assert.Equal("wizardPageRecord", app.Page.Name);
                Assert.False(app.Control<Button>("btnNext").Enabled);
            }
        }

        [Fact]
        public void LoadedScenarioSkipsToDesignWithItsRecords()
        {
            var path = Path.GetTempFileName();
            // A GET record with empty query and header lists, no post body or pairs, status 200,
            // no response headers and a small HTML body.
            var record = new HttpRecord(new Uri("http://127.0.0.1/a?x=1"), new List<KeyValuePair<string, string>>(), "GET", new List<KeyValuePair<string, string>>(), null, null, 200, null, "<html/>");
            using (var file = File.Create(path))
            {
                new BinaryFormatter().Serialize(file, new HttpScenario(new List<HttpRecord> { record }, null));
            }

            // The second file deserializes without error but holds a List<string>: a readable file
            // that is not a scenario.
            var other = Path.GetTempFileName();
            using (var file = File.Create(other))
            {
                new BinaryFormatter().Serialize(file, new List<string> { "not a scenario" });
            }

            using (var app = new Driver())
            {
                // Choosing to load a scenario leaves Next disabled until a file is accepted.
                app.Control<RadioButton>("radioButtonLoadScenario").Checked = true;
                Assert.False(app.Control<Button>("btnNext").Enabled);
                // "..." refuses a file that holds something else
                app.Field<OpenFileDialog>("openFileDialogScenario").FileName = other;
                // The timer must run before the click: it presses Open in the file dialog, then OK
                // on the message that reports the refused file.
                app.AnswerDialogs();
                app.Click("buttonLoadScenario");
                Assert.Equal(string.Empty, app.Control<TextBox>("textBoxScenarioFilePath").Text);
                Assert.False(app.Control<Button>("btnNext").Enabled);
                // what "..." does once its dialog has given a readable file
                app.Control<TextBox>("textBoxScenarioFilePath").Text = path;
                // Next is enabled through the wizard's own flag, since the button was left
                // disabled above.
                app.Field<Wizard>("wizard").NextEnabled = true;
                app.Next();

                Assert.Equal("wizardPageDesign", app.Page.Name);
                // Loading goes straight to Design, which is expected to show one expando for the
                // single record, tagged with that record's Id.
                Assert.Equal(record.Id, (string)app.Control<TaskPane>("taskPaneDesign").Expandos.Single().Tag);
            }
        }

        [Fact]
        public void SelectedCsvDataIsShownAndKeptInTheScenario()
        {
            // A fresh random folder, so the people.csv written by SelectCsv is the only file in
            // it.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            using (var app = new Driver())
            {
                app.Next();
                app.SelectCsv(folder);

                var grid = app.Control<DataGridView>("dataGridViewDataSource");
                // The three lines carry no header row; the grid's columns are expected to be named
                // F1 and F2, with one row per line.
                Assert.Equal(new[] { "F1", "F2" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                Assert.Equal(3, grid.Rows.Count);
                // With data selected, the button reads Next instead of Skip.
                Assert.Equal("&Next >", app.Control<Button>("btnNext").Text);
                app.Next();
                // Moving on copies the selected rows into the scenario's DataSource, in file
                // order.
                var table = app.Field<HttpScenario>("httpScenario").DataSource;
                Assert.Equal(new[] { "alice", "bob", "carol" }, table.Rows.Cast<DataRow>().Select(r => (string)r["F1"]));
            }
        }

        [Fact]
        public void RecordingListsFilteredRequestsAndNextKeepsGetAndPost()
        {
            using (var site = new Site())
            using (var app = new Driver())
            {
                // First session: a GET with query a=1&b=two and a POST of name=joe&token=t1, then
                // Stop.
                app.RecordGetAndPost(site);
                // A second session runs with a not-allow filter of "excluded"; the matching
                // request still gets the site's answer through the proxy, but it is expected to be
                // left out of the list.
                app.Control<TextBox>("textBoxNotAllowRegexFilter").Text = "excluded";
                app.Click("buttonStart");
                Assert.Contains("t2", app.Browse(site.Url + "excluded"));
                app.Browse(site.Url + "again");
                app.Click("buttonStop");

                // Each entry reads METHOD(status) : url. The second session's "again" follows the
                // first session's two entries, so a new Start keeps what was recorded before.
                Assert.Equal(new[] { "GET(200 OK) : " + site.Url + "page?a=1&b=two", "POST(200 OK) : " + site.Url + "submit", "GET(200 OK) : " + site.Url + "again" }, app.Control<ListBox>("listBoxRecord").Items.Cast<string>());
                Assert.True(app.Control<Button>("btnNext").Enabled);
                app.Next();
                // Next turns the listed requests into records: the query is parsed into pairs, the
                // form body into post pairs, and the POST's response body is kept.
                var records = app.Field<HttpScenario>("httpScenario").HttpRecords;
                Assert.Equal(new[] { "GET", "POST", "GET" }, records.Select(r => r.Method));
                Assert.Equal("two", records[0].QueryData.Single(p => p.Key == "b").Value);
                Assert.Equal("joe", records[1].PostData.Single(p => p.Key == "name").Value);
                Assert.Contains("t2", records[1].ResponseContent);
            }
        }

        [Fact]
        public void DesignKeepsEditedValuesAndDropsDeletedRequests()
        {
            using (var site = new Site())
            using (var app = new Driver())
            {
                app.RecordGetAndPost(site);
                app.Next();
                // One expando per recorded request: the GET first, the POST second.
                var expandos = app.Control<TaskPane>("taskPaneDesign").Expandos.ToList();
                Assert.Equal(2, expandos.Count);

                // Expanding the POST has to grow it past its description and lay the pane out
                // again, so the two expandos no longer overlap.
                expandos[1].Collapsed = false;
                var description = expandos[1].Controls.OfType<RecordDescription>().Single();
                Assert.True(expandos[1].Height > description.Bottom);
                Assert.True(expandos[1].Bottom < expandos[0].Top || expandos[0].Bottom < expandos[1].Top);
                // The name field, in the first row of the post grid, is set to [Inherit] through
                // its combo.
                Driver.Choose((DataGridView)description.Controls.Find("dataGridViewPostData", true)[0], 0, "[Inherit]");
                expandos[0].Collapsed = false;
                // Deleting the GET from its expando leaves only the POST for Next to store.
                expandos[0].Controls.OfType<Button>().Single(b => b.Text == "Delete").PerformClick();
                app.Next();

                var record = app.Field<HttpScenario>("httpScenario").HttpRecords.Single();
                Assert.Equal("POST", record.Method);
                Assert.Equal("[Inherit]", record.PostData.Single(p => p.Key == "name").Value);
            }
        }

        [Fact]
        public void SaveWritesTheDesignedScenarioToDisk()
        {
            // A random file name under temp, so no file left by an earlier run can satisfy the
            // read below.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".rider");
            using (var site = new Site())
            using (var app = new Driver())
            {
                app.RecordGetAndPost(site);
                app.Next();
                var expandos = app.Control<TaskPane>("taskPaneDesign").Expandos.ToList();
                expandos[1].Collapsed = false;
                Driver.Choose((DataGridView)expandos[1].Controls.Find("dataGridViewPostData", true)[0], 0, "[Inherit]");
                expandos[0].Collapsed = false;
                expandos[0].Controls.OfType<Button>().Single(b => b.Text == "Delete").PerformClick();

                // The save dialog's name is preset and the timer presses Save, so buttonSave
                // writes to path without user input.
                app.Field<SaveFileDialog>("saveFileDialogScenario").FileName = path;
                app.AnswerDialogs();
                app.Click("buttonSave");
            }

            // Read back after the window is disposed, the file has to hold only the POST, with its
            // edited name value.
            using (var file = File.OpenRead(path))
            {
                var record = ((HttpScenario)new BinaryFormatter().Deserialize(file)).HttpRecords.Single();
                Assert.Equal("[Inherit]", record.PostData.Single(p => p.Key == "name").Value);
            }
        }

        [Fact]
        public void StressTestFillsTheResultsAndSendsDataSourceValues()
        {
            // A fresh folder for SelectCsv's three-row people.csv, which becomes the data source.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            using (var site = new Site())
            using (var app = new Driver())
            {
                app.Next();
                app.SelectCsv(folder);
                app.Next();
                app.Click("buttonStart");
                app.Browse(site.Url + "page?a=1&b=two");
                app.Browse(site.Url + "submit", "name=joe&token=t1");
                app.Click("buttonStop");
                app.Next();
                var post = app.Control<TaskPane>("taskPaneDesign").Expandos[1];
                post.Collapsed = false;
                // Binds the POST's name field to the CSV's first column, so each sent form carries
                // a name from the file instead of joe.
                Driver.Choose((DataGridView)post.Controls.Find("dataGridViewPostData", true)[0], 0, "[DataSource.F1]");
                app.Next();
                // Two threads, no elapse time and no sleep: expected to give one POST per thread.
                app.Control<NumericUpDown>("numericUpDownConcurrentThreads").Value = 2;
                app.Control<NumericUpDown>("numericUpDownElapseTime").Value = 0;
                app.Control<NumericUpDown>("numericUpDownRequestSleep").Value = 0;

                app.Click("buttonRunTest");
                // The run is over once the test control panel is enabled again; WaitUntil pumps
                // messages until then, or fails after 30 seconds.
                app.WaitUntil(() => app.Control<Panel>("panelTestControl").Enabled);

                var results = (DataTable)app.Control<DataGridView>("dataGridViewResults").DataSource;
                // On every results row, No is expected to equal 2, the thread count, with status
                // OK and a positive average.
                Assert.All(results.Rows.Cast<DataRow>(), r => Assert.Equal(2, r["No"]));
                Assert.All(results.Rows.Cast<DataRow>(), r => Assert.Equal("OK", r["Status"]));
                Assert.All(results.Rows.Cast<DataRow>(), r => Assert.True((decimal)r["Avg"] > 0));
                // Three posts: joe's from recording plus one per thread. Skip(1) passes over
                // joe's, so only the sent ones are checked against the CSV names.
                Assert.Equal(3, site.Posts.Count);
                Assert.All(site.Posts.Skip(1), p => Assert.Matches("^name=(alice|bob|carol)&token=t1$", p));

                // with an elapse time the sessions run again until Stop test
                app.Control<NumericUpDown>("numericUpDownElapseTime").Value = 60;
                app.Click("buttonRunTest");
                // More than 7 posts means at least five beyond the three already counted, which a
                // single pass of two threads would not reach.
                app.WaitUntil(() => site.Posts.Count > 7);
                app.Click("buttonStopTest");
                app.WaitUntil(() => app.Control<Panel>("panelTestControl").Enabled);
                // After Stop test, the panel comes back and Next is enabled again.
                Assert.True(app.Control<Button>("btnNext").Enabled);
            }
        }

        [Fact]
        public void FailingQueryOrInvalidRegexIsReportedAndTheProgramGoesOn()
        {
            using (var app = new Driver())
            {
                // The timer is started first, so the reports from the failing query and the bad
                // regex get their OK pressed.
                app.AnswerDialogs();
                app.Next();
                // people.csv is written into the temp folder, but the query names misspelt.csv, so
                // Get fails; the grid stays empty and Skip is still offered.
                app.SelectCsv(Path.GetTempPath(), "misspelt.csv");
                Assert.Equal(0, app.Control<DataGridView>("dataGridViewDataSource").Rows.Count);
                Assert.Equal("S&kip >", app.Control<Button>("btnNext").Text);

                app.Next();
                // An unclosed group is not a valid regular expression, so Start is expected not to
                // begin recording: Start stays enabled and Stop stays disabled.
                app.Control<TextBox>("textBoxAllowRegexFilter").Text = "(unclosed";
                app.Click("buttonStart");
                Assert.True(app.Control<Button>("buttonStart").Enabled);
                Assert.False(app.Control<Button>("buttonStop").Enabled);
            }
        }
    }
}
