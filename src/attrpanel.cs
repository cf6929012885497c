using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The property panel on the main window's left side: the selected widget's name and one row
    /// an attribute (属性, 值, 说明). How an attribute is edited follows its class attribute in
    /// ds["app"]["comlist"]:
    ///   type 4 (fs 11)  event: a button that opens the handler in the script
    ///   fs 4            picture: chosen among ds["pic"] as "id=filename", "0" for none
    ///   fs 12           page: chosen from GetPageSelFsv(), shown by text, stored by page number
    ///   fsv not empty   list: chosen from its "number:text;…" list, shown by text, stored by number
    ///   type 0          a whole number
    ///   otherwise       text
    /// A change is stored as {"val": v} under the widget's attr; the redraw that follows is deferred
    /// with BeginInvoke, since it rebuilds the grid that raised the change.
    /// </summary>
    public partial class attrpanel : UserControl
    {
        public const int FS_PIC = 4;
        public const int FS_EVENT = 11;
        public const int FS_PAGE = 12;

        private string pagenn = "";
        private string comname = "";
        private bool loading = false;

        public attrpanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the attributes of widget comname on page pagenn; called on every redraw.
        /// </summary>
        public void LoadCom(string pagenn, string comname)
        {
            Form1 f = DS.getds.mainform;
            // A single selection (or none) shows the panel again after a group hid it.
            if (f.designform.selcomname != "" || f.designform.pcomg.ht.Count < 2) f.pg1vis(true);
            bool same = pagenn == this.pagenn && comname == this.comname;
            if (grid.IsCurrentCellInEditMode)
            {
                // The cell being typed in stays as it is; another widget first takes its value.
                if (same) return;
                grid.EndEdit();
            }
            int currow = grid.CurrentCell != null ? grid.CurrentCell.RowIndex : -1;
            this.pagenn = pagenn;
            this.comname = comname;
            loading = true;
            namebox.Text = comname;
            namebox.ReadOnly = comname == "page";
            grid.Rows.Clear();
            JToken com = DS.getds.ds["app"]["page"][pagenn]["com"][comname];
            if (com != null)
            {
                JToken cattr = DS.getds.ds["app"]["comlist"][Convert.ToString(com["comclass"])];
                foreach (JProperty p in DS.getds.GetComAttr(pagenn, comname))
                {
                    JToken a = cattr["attr"][p.Name];
                    DataGridViewRow row = new DataGridViewRow { Tag = a };
                    row.Cells.Add(new DataGridViewTextBoxCell { Value = p.Name });
                    row.Cells.Add(ValueCell(a, p.Value));
                    row.Cells.Add(new DataGridViewTextBoxCell { Value = Convert.ToString(a["sm"]) });
                    grid.Rows.Add(row);
                }
            }
            if (same && currow >= 0 && currow < grid.Rows.Count) grid.CurrentCell = grid.Rows[currow].Cells[1];
            loading = false;
        }

        private DataGridViewCell ValueCell(JToken a, JToken val)
        {
            if (Convert.ToInt32(a["type"]) == 4 || Convert.ToInt32(a["fs"]) == FS_EVENT)
                return new DataGridViewButtonCell { Value = "编辑代码" };
            Dictionary<int, string> kv = Choices(a);
            if (kv == null) return new DataGridViewTextBoxCell { Value = Convert.ToString(val) };
            DataGridViewComboBoxCell c = new DataGridViewComboBoxCell();
            c.Items.AddRange(kv.Values.ToArray());
            if (kv.TryGetValue(Convert.ToInt32(val), out string text)) c.Value = text;
            return c;
        }

        /// <summary>
        /// The choices of a picture, page or list attribute, number to text; null for others.
        /// </summary>
        private Dictionary<int, string> Choices(JToken a)
        {
            int fs = Convert.ToInt32(a["fs"]);
            string fsv = Convert.ToString(a["fsv"]);
            if (fs == FS_PIC)
            {
                Dictionary<int, string> kv = new Dictionary<int, string> { { 0, "0" } };
                foreach (JProperty p in ((JObject)DS.getds.ds["pic"]).Properties())
                    kv[Convert.ToInt32(p.Name)] = p.Name + "=" + Convert.ToString(p.Value["filename"]);
                return kv;
            }
            if (fs == FS_PAGE) fsv = DS.getds.GetPageSelFsv();
            return fsv == "" ? null : DS.getds.GetkvByNum(fsv);
        }

        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The picture library may have changed since the grid was filled.
            if (!(grid.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell c)) return;
            c.Items.Clear();
            c.Items.AddRange(Choices((JToken)grid.Rows[e.RowIndex].Tag).Values.ToArray());
        }

        private void grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox cb = e.Control as ComboBox;
            if (cb == null) return;
            cb.SelectionChangeCommitted -= combo_SelectionChangeCommitted;
            cb.SelectionChangeCommitted += combo_SelectionChangeCommitted;
        }

        private void combo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // A choice from a list is stored at once, not when the cell is left.
            grid.EndEdit();
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (loading || e.RowIndex < 0 || e.ColumnIndex != 1) return;
            DataGridViewRow row = grid.Rows[e.RowIndex];
            JToken a = (JToken)row.Tag;
            string name = Convert.ToString(row.Cells[0].Value);
            string s = Convert.ToString(row.Cells[1].Value);
            int fs = Convert.ToInt32(a["fs"]);
            string fsv = Convert.ToString(a["fsv"]);
            JToken v;
            if (fs == FS_PIC) v = Convert.ToInt32(s.Split('=')[0]);
            else if (fs == FS_PAGE) v = DS.getds.GetkvBystr(DS.getds.GetPageSelFsv())[s];
            else if (fsv != "") v = DS.getds.GetkvBystr(fsv)[s];
            else if (Convert.ToInt32(a["type"]) == 0)
            {
                // Not a whole number: the stored value is shown again.
                if (!int.TryParse(s, out int n))
                {
                    Redraw();
                    return;
                }
                v = n;
            }
            else v = s;
            DS.getds.ds["app"]["page"][pagenn]["com"][comname]["attr"][name] = new JObject { ["val"] = v };
            if (comname == "page" && name == "pagename") DS.getds.SetPageName(pagenn, s);
            DS.getds.Saveini();
            DS.getds.mainform.Setedit(true);
            Redraw();
        }

        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != 1 || !(grid.Rows[e.RowIndex].Cells[1] is DataGridViewButtonCell)) return;
            DS.getds.mainform.Clickcodeevent(pagenn, comname, Convert.ToString(grid.Rows[e.RowIndex].Cells[0].Value));
        }

        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        private void namebox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) Rename();
        }

        private void namebox_Leave(object sender, EventArgs e)
        {
            Rename();
        }

        /// <summary>
        /// Renames the widget to the name box's text and rebuilds the script's declarations. An
        /// empty name or one already on the page puts the old name back.
        /// </summary>
        private void Rename()
        {
            string newname = namebox.Text;
            if (comname == "page" || newname == comname) return;
            if (newname == "" || DS.getds.ds["app"]["page"][pagenn]["com"][newname] != null)
            {
                namebox.Text = comname;
                return;
            }
            Form1 f = DS.getds.mainform;
            DS.getds.SetComNameChange(pagenn, comname, newname);
            f.designform.selcomname = newname;
            comname = newname;
            f.codeform.p.RebuileLoadCom();
            f.Setedit(true);
            Redraw();
        }

        /// <summary>
        /// Refills the page list and redraws the design view, which reloads this panel, once the
        /// grid's or name box's event has returned.
        /// </summary>
        private void Redraw()
        {
            BeginInvoke((Action)(() => DS.getds.mainform.ReflushData()));
        }
    }
}
