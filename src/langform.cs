using System.Windows.Forms;

namespace WindowsFormsApp1
{
    public class langform : Form
    {
    }
}
