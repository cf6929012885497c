/*
 * Keeps the last max page ids in a ring so the caller can step back. pos is the slot for the next
 * id, so pos - 1 holds the current page and pos - 2 the previous one. A null slot means nothing
 * was recorded there.
 */
namespace WindowsFormsApp1
{
    public class pageids    //页面跳转记录
    {
        public string[] ids;
        public int max;
        public int pos;
        public string oldid = "";
        public pageids(int max)
        {
            pos = 0;
            ids = new string[max];
            this.max = max;
        }
        public void setpage(string id)
        {
            // Recording the current page again adds nothing.
            if (oldid == id) return;
            ids[pos] = id;
            oldid = id;
            pos++;
            if (pos == max) pos = 0;
        }
        public bool chkback()
        {
            int oldpos = pos;
            oldpos -= 2;
            if (oldpos < 0) oldpos += max;
            if (ids[oldpos] == null) { return false; }
            return true;
        }
        public string getback()
        {
            int oldpos = pos;
            pos -= 2;
            if (pos < 0) pos += max;
            if (ids[pos] == null) { pos = oldpos; return ""; }
            return ids[pos];
        }
    }
}
