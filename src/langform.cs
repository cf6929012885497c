using System;
using System.Data;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    /// <summary>
    /// 多语言: the texts of the compiled pages and widgets with up to four translations, kept in
    /// ../work/language.bin. The grid shows the rows the filter picked from language.table.
    /// </summary>
    public partial class langform : Form
    {
        internal language lang = new language();
        private DataRow[] shown = new DataRow[0];

        public langform()
        {
            InitializeComponent();
        }

        private void langform_Load(object sender, EventArgs e)
        {
            lang.Loadstring();
            string[] names = { null, lang.s1, lang.s2, lang.s3, lang.s4 };
            for (int i = 1; i < 5; i++)
            {
                langname[i].Text = names[i];
                langqy[i].Checked = lang.qy[i] != 0;
            }
            ShowRows(lang.table.Select());
        }

        /// <summary>Fills the grid with rows of the table, each checked by language.chkdata.</summary>
        private void ShowRows(DataRow[] rows)
        {
            shown = rows;
            dg.Rows.Clear();
            foreach (DataRow r in rows)
            {
                int k = dg.Rows.Add(r.ItemArray);
                lang.chkdata(dg.Rows[k]);
            }
        }

        /// <summary>
        /// A typed translation goes to every row with the same id (the same text), in the table
        /// and in the grid.
        /// </summary>
        private void dg_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string field = dg.Columns[e.ColumnIndex].Name;
            string val = Convert.ToString(dg.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            uint id = (uint)dg.Rows[e.RowIndex].Cells["id"].Value;
            lang.ChangeVal(id, field, val);
            foreach (DataGridViewRow r in dg.Rows)
            {
                if ((uint)r.Cells["id"].Value == id) r.Cells[field].Value = val;
            }
        }

        private void fillbutton_Click(object sender, EventArgs e)
        {
            lang.initdata((int)((Button)sender).Tag);
            ShowRows(shown);
        }

        private void clearbutton_Click(object sender, EventArgs e)
        {
            lang.cleardata((int)((Button)sender).Tag);
            ShowRows(shown);
        }

        private void filterbutton_Click(object sender, EventArgs e)
        {
            if (filtervalue.Text == "")
                ShowRows(lang.table.Select());
            else
                ShowRows(lang.table.SafeSelect(filtercol.Text, filterop.Text, filtervalue.Text));
        }

        private void savebutton_Click(object sender, EventArgs e)
        {
            dg.EndEdit();
            lang.s1 = langname[1].Text;
            lang.s2 = langname[2].Text;
            lang.s3 = langname[3].Text;
            lang.s4 = langname[4].Text;
            for (int i = 1; i < 5; i++) lang.qy[i] = (byte)(langqy[i].Checked ? 1 : 0);
            lang.savebin();
        }
    }
}
