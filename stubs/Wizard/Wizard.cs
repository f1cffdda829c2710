// Stand-in for the Gui.Wizard control, written from Main's calls: the pages above a Back/Next bar.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Gui.Wizard
{
    public class Wizard : UserControl
    {
        private Panel panelButtons;
        private Button btnBack;
        private Button btnNext;
        private WizardPage currentPage;

        public Wizard()
        {
            this.Pages = new PageCollection(this);
            this.btnBack = new Button { Name = "btnBack", Text = "< &Back", Size = new Size(75, 23) };
            this.btnNext = new Button { Name = "btnNext", Text = "&Next >", Size = new Size(75, 23) };
            this.panelButtons = new Panel { Name = "panelButtons", Dock = DockStyle.Bottom, Height = 48 };
            this.panelButtons.Controls.Add(this.btnBack);
            this.panelButtons.Controls.Add(this.btnNext);
            this.panelButtons.Layout += (s, e) =>
            {
                this.btnNext.Location = new Point(this.panelButtons.Width - this.btnNext.Width - 12, 12);
                this.btnBack.Location = new Point(this.btnNext.Left - this.btnBack.Width - 6, 12);
            };
            this.btnBack.Click += (s, e) => this.Step(-1);
            this.btnNext.Click += (s, e) => this.Step(1);
            this.Controls.Add(this.panelButtons);
        }

        public PageCollection Pages { get; private set; }

        public bool NextEnabled
        {
            get { return this.btnNext.Enabled; }
            set { this.btnNext.Enabled = value; }
        }

        public bool BackEnabled
        {
            get { return this.btnBack.Enabled; }
            set { this.btnBack.Enabled = value; }
        }

        // closes the current page, lets its handler pick another one, then shows that one
        private void Step(int step)
        {
            int index = this.Pages.IndexOf(this.currentPage);
            if (index + step < 0)
            {
                return;
            }

            var args = new PageEventArgs { Page = index + step < this.Pages.Count ? this.Pages[index + step] : null };
            if (step > 0)
            {
                this.currentPage.OnCloseFromNext(args);
            }
            else
            {
                this.currentPage.OnCloseFromBack(args);
            }

            if (args.Page == null)
            {
                this.FindForm().Close();
                return;
            }

            this.ShowPage(args.Page);
            if (step > 0)
            {
                args.Page.OnShowFromNext(EventArgs.Empty);
            }
            else
            {
                args.Page.OnShowFromBack(EventArgs.Empty);
            }
        }

        private void ShowPage(WizardPage page)
        {
            if (this.currentPage != null)
            {
                this.currentPage.Visible = false;
            }
            this.currentPage = page;
            // no page is a finish page: the page's own handlers may change the caption and grey it after this
            this.btnNext.Text = "&Next >";
            this.btnNext.Enabled = true;
            page.Visible = true;
            page.BringToFront();
            // docked last so the page fills what the bar leaves
            this.panelButtons.SendToBack();
        }

        public class PageCollection : Collection<WizardPage>
        {
            private Wizard owner;

            public PageCollection(Wizard owner)
            {
                this.owner = owner;
            }

            public void AddRange(WizardPage[] pages)
            {
                foreach (WizardPage page in pages)
                {
                    this.Add(page);
                }
            }

            protected override void InsertItem(int index, WizardPage item)
            {
                base.InsertItem(index, item);
                if (!this.owner.Controls.Contains(item))
                {
                    this.owner.Controls.Add(item);
                }
                item.Visible = false;
                // the first page shows at start
                if (this.owner.currentPage == null)
                {
                    this.owner.ShowPage(item);
                }
            }
        }
    }
}
