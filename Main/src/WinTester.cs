using System.Windows.Forms;

namespace Main
{
    /// <summary>
    /// The start window: a header row above one data row.
    /// </summary>
    class WinTester : Form
    {
        public WinTester()
        {
            RowItem header = new RowItem();
            header.IsHeader = true;
            RowItem row = new RowItem();
            row.Top = header.Bottom;
            Controls.Add(header);
            Controls.Add(row);
            ClientSize = new System.Drawing.Size(header.Width, row.Bottom);
            Text = "WinTester";
        }
    }
}
