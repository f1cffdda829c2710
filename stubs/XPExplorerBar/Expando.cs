// Stand-in for the XPExplorerBar controls: a titled band that expands to show its items.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPExplorerBar
{
    public class Expando : Control
    {
        private const int HeaderHeight = 25;
        private bool collapsed;
        private int expandedHeight = 100;

        public Expando()
        {
            this.Items = new ItemCollection(this);
            this.Height = this.expandedHeight;
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public event EventHandler StateChanged;

        public ItemCollection Items { get; private set; }

        internal TaskPane Pane { get; set; }

        public bool Collapsed
        {
            get { return this.collapsed; }
            set
            {
                if (this.collapsed != value)
                {
                    this.collapsed = value;
                    // a collapsed expando shows its header only
                    foreach (Control item in this.Items)
                    {
                        item.Visible = !value;
                    }
                    this.ApplyHeight();
                    if (this.StateChanged != null)
                    {
                        this.StateChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public int ExpandedHeight
        {
            get { return this.expandedHeight; }
            set
            {
                this.expandedHeight = value;
                this.ApplyHeight();
            }
        }

        private void ApplyHeight()
        {
            // The height changes at once in this stub, where XPExplorerBar can animate the fold.
            this.Height = this.collapsed ? HeaderHeight : this.expandedHeight;
            if (this.Pane != null)
            {
                this.Pane.DoLayout();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Y < HeaderHeight)
            {
                this.Collapsed = !this.Collapsed;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var header = new Rectangle(0, 0, this.Width, HeaderHeight);
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, header);
            using (var font = new Font(this.Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, (this.collapsed ? "+ " : "- ") + this.Text, font, header, SystemColors.ActiveCaptionText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            e.Graphics.DrawRectangle(SystemPens.ActiveCaption, 0, 0, this.Width - 1, this.Height - 1);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.Invalidate();
        }

        public class ItemCollection : Collection<Control>
        {
            private Expando owner;

            public ItemCollection(Expando owner)
            {
                this.owner = owner;
            }

            // items stay where the caller placed them
            protected override void InsertItem(int index, Control item)
            {
                base.InsertItem(index, item);
                this.owner.Controls.Add(item);
            }
        }
    }
}
