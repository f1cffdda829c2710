// Stand-in for the Gui.Wizard control: the header band of a page, title in bold over its description.
using System.Drawing;
using System.Windows.Forms;

namespace Gui.Wizard
{
    public class Header : UserControl
    {
        private Label labelTitle;
        private Label labelDescription;
        private PictureBox pictureBoxImage;

        public Header()
        {
            this.labelDescription = new Label { Dock = DockStyle.Fill, Padding = new Padding(16, 0, 0, 0) };
            this.labelTitle = new Label { Dock = DockStyle.Top, Height = 18, Padding = new Padding(8, 4, 0, 0) };
            this.labelTitle.Font = new Font(this.Font, FontStyle.Bold);
            this.pictureBoxImage = new PictureBox { Dock = DockStyle.Right, Width = 74, SizeMode = PictureBoxSizeMode.CenterImage };
            // docked from the last added: the image, then the title, then the description in what is left
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.pictureBoxImage);
        }

        public string Title
        {
            get { return this.labelTitle.Text; }
            set { this.labelTitle.Text = value; }
        }

        public string Description
        {
            get { return this.labelDescription.Text; }
            set { this.labelDescription.Text = value; }
        }

        public Image Image
        {
            get { return this.pictureBoxImage.Image; }
            set { this.pictureBoxImage.Image = value; }
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            this.labelTitle.Font = new Font(this.Font, FontStyle.Bold);
        }
    }
}
