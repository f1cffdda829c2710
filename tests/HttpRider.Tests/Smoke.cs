using System.Windows.Forms;
using Xunit;

namespace HttpRider.Tests
{
    public class Smoke
    {
        [Fact]
        public void Opens()
        {
            using (var main = new Main())
            {
                main.Show();
                Application.DoEvents();
                Assert.NotNull(main.Icon);
                Assert.Equal("2", main.Controls.Find("numericUpDownConcurrentThreads", true)[0].Text);
            }
        }
    }
}
