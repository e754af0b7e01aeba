using System.Windows.Forms;

namespace QuadeRio
{
    // A message box shown above every other window.
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            using (Form owner = new Form())
            {
                owner.TopMost = true;
                return MessageBox.Show(owner, text, caption);
            }
        }
    }
}
