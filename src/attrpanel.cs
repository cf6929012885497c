using System.Windows.Forms;

namespace WindowsFormsApp1
{
    public class attrpanel : UserControl
    {
        public void LoadCom(string pagenn, string comname)
        {
        }
    }
}
