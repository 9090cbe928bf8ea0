// Stand-in for the device's folder dialog (OpenNETCF.Windows.Forms.FolderBrowserDialog): hands on
// to System.Windows.Forms.FolderBrowserDialog.
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class FolderBrowserDialog
    {
        public string SelectedPath;

        public DialogResult ShowDialog()
        {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.SelectedPath = SelectedPath;
                DialogResult result = dlg.ShowDialog();
                SelectedPath = dlg.SelectedPath;
                return result;
            }
        }
    }
}
