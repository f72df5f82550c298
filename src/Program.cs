/*
 * Starts the application on an STA thread: enables visual styles, sets the default text rendering
 * and runs Form1 as the main window.
 */
using System;
using System.Windows.Forms;

namespace COM_update
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false); 
            Application.Run(new Form1());
        }
    }
}
