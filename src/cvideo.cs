using System.Windows.Forms;

namespace WindowsFormsApp1
{
    public class cvideo : Form
    {
        public cvideo(string picid, string filename, string mvdfile, pic owner)
        {
        }
    }
}
