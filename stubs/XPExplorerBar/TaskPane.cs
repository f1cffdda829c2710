// Stand-in for the XPExplorerBar controls, written from Main's calls: a scrolling pane of expandos.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace XPExplorerBar
{
    public struct Padding
    {
        public Padding(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public class TaskPaneSettings
    {
        public Padding Padding { get; set; }
    }

    public class TaskPane : ScrollableControl, ISupportInitialize
    {
        public TaskPane()
        {
            this.Expandos = new ExpandoCollection(this);
            this.CustomSettings = new TaskPaneSettings();
            this.BackColor = System.Drawing.Color.White;
        }

        public ExpandoCollection Expandos { get; private set; }

        public TaskPaneSettings CustomSettings { get; private set; }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub; in XPExplorerBar they hold off layout
        /// until initialisation ends.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        // stacks the expandos top to bottom, each as wide as the pane less the padding
        internal void DoLayout()
        {
            var padding = this.CustomSettings.Padding;
            int y = this.AutoScrollPosition.Y + padding.Top;
            foreach (Expando expando in this.Expandos)
            {
                expando.SetBounds(this.AutoScrollPosition.X + padding.Left, y, this.ClientSize.Width - padding.Left - padding.Right, expando.Height);
                y += expando.Height + padding.Bottom;
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            this.DoLayout();
        }

        public class ExpandoCollection : Collection<Expando>
        {
            private TaskPane owner;

            public ExpandoCollection(TaskPane owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, Expando item)
            {
                base.InsertItem(index, item);
                item.Pane = this.owner;
                this.owner.Controls.Add(item);
                this.owner.DoLayout();
            }

            protected override void RemoveItem(int index)
            {
                this.owner.Controls.Remove(this[index]);
                base.RemoveItem(index);
                this.owner.DoLayout();
            }

            protected override void ClearItems()
            {
                foreach (Expando expando in this)
                {
                    this.owner.Controls.Remove(expando);
                }
                base.ClearItems();
            }
        }
    }
}
