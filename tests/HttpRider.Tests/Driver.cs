using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Gui.Wizard;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HttpRider.Tests
{
    /// <summary>
    /// Drives the main window as a user would: buttons by name, private fields where no button leads.
    /// </summary>
    internal sealed class Driver : IDisposable
    {
        private System.Windows.Forms.Timer dialogs;

        public Driver()
        {
            this.Main = new Main();
            // Invoke and the BackgroundWorkers come back through this thread's message pump
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            this.Main.Show();
            Application.DoEvents();
        }

        public Main Main { get; private set; }

        public WizardPage Page
        {
            get { return this.Field<Wizard>("wizard").Pages.Single(p => p.Visible); }
        }

        public T Control<T>(string name) where T : Control
        {
            return (T)this.Main.Controls.Find(name, true).Single();
        }

        public T Field<T>(string name)
        {
            return (T)typeof(Main).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Main);
        }

        public void Click(string name)
        {
            this.Control<Button>(name).PerformClick();
            Application.DoEvents();
        }

        public void Next()
        {
            this.Click("btnNext");
        }

        public void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 30000, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // sends one request through the recording proxy, as curl -x does, pumping while it waits
        public string Browse(string url, string post = null)
        {
            var task = Task.Run(() =>
            {
                using (var client = new TcpClient("127.0.0.1", 8877))
                {
                    var request = string.Format("{0} {1} HTTP/1.1\r\nHost: {2}\r\n", post == null ? "GET" : "POST", url, new Uri(url).Authority)
                        + (post == null ? "\r\n" : string.Format("Content-Type: application/x-www-form-urlencoded\r\nContent-Length: {0}\r\n\r\n{1}", post.Length, post));
                    var bytes = Encoding.ASCII.GetBytes(request);
                    client.GetStream().Write(bytes, 0, bytes.Length);
                    return new System.IO.StreamReader(client.GetStream()).ReadToEnd();
                }
            });
            this.WaitUntil(() => task.IsCompleted);
            return task.Result;
        }

        // Startup, Data source skipped, then a GET with a query and a POST with a form recorded
        public void RecordGetAndPost(Site site)
        {
            this.Next();
            this.Next();
            this.Click("buttonStart");
            this.Browse(site.Url + "page?a=1&b=two");
            this.Browse(site.Url + "submit", "name=joe&token=t1");
            this.Click("buttonStop");
        }

        // fills a Csv template with a folder holding people.csv, three rows, and selects the file's data
        public void SelectCsv(string folder, string file = "people.csv")
        {
            System.IO.File.WriteAllLines(System.IO.Path.Combine(folder, "people.csv"), new[] { "alice,1", "bob,2", "carol,3" });
            var link = this.Control<LinkLabel>("linkLabelCsvDemo");
            typeof(Main).GetMethod("linkLabelCsvDemo_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.Main, new object[] { link, new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            this.Control<TextBox>("textBoxConnectionString").Text = this.Control<TextBox>("textBoxConnectionString").Text.Replace("/*Directory path*/", folder);
            this.Control<TextBox>("textBoxQuery").Text = this.Control<TextBox>("textBoxQuery").Text.Replace("/*File name*/", file);
            this.Click("buttonGet");
        }

        // picks a value in a grid's combo through its editing control, as a user would
        public static void Choose(DataGridView grid, int row, string value)
        {
            grid.CurrentCell = grid.Rows[row].Cells[1];
            grid.BeginEdit(true);
            Application.DoEvents();
            ((ComboBox)grid.EditingControl).Text = value;
            grid.EndEdit();
        }

        // Save and "..." have no other way in: a timer answers their file dialog with the name already set, then the message
        public void AnswerDialogs()
        {
            this.dialogs = new System.Windows.Forms.Timer { Interval = 200, Enabled = true };
            this.dialogs.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != this.Main && f.Visible).ToList())
                {
                    Descendants(form).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open" || b.Text == "OK").PerformClick();
                }
            };
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        public void Dispose()
        {
            Fiddler.FiddlerApplication.Shutdown();
            if (this.dialogs != null)
            {
                this.dialogs.Dispose();
            }
            this.Main.Dispose();
            Application.DoEvents();
        }
    }
}
