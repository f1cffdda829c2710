// Stand-in for the Gui.Wizard control: one page of the wizard and its events.
using System;
using System.Windows.Forms;

namespace Gui.Wizard
{
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    public class PageEventArgs : EventArgs
    {
        // the page to show next; a handler may set another
        public WizardPage Page { get; set; }
    }

    public class WizardPage : Panel
    {
        public bool IsFinishPage { get; set; }

        public event PageEventHandler CloseFromNext;

        public event PageEventHandler CloseFromBack;

        public event EventHandler ShowFromNext;

        public event EventHandler ShowFromBack;

        internal void OnCloseFromNext(PageEventArgs e)
        {
            if (this.CloseFromNext != null)
            {
                this.CloseFromNext(this, e);
            }
        }

        internal void OnCloseFromBack(PageEventArgs e)
        {
            if (this.CloseFromBack != null)
            {
                this.CloseFromBack(this, e);
            }
        }

        internal void OnShowFromNext(EventArgs e)
        {
            if (this.ShowFromNext != null)
            {
                this.ShowFromNext(this, e);
            }
        }

        internal void OnShowFromBack(EventArgs e)
        {
            if (this.ShowFromBack != null)
            {
                this.ShowFromBack(this, e);
            }
        }
    }
}
