using System;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The one open project and its settings, made on first use against the working directory.
    /// </summary>
    public static class DS
    {
        private static Dsclass ds;
        public static Dsclass getds
        {
            get
            {
                if (ds == null) ds = new Dsclass();
                return ds;
            }
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
