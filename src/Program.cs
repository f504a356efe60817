/*
 * Starts the removal dialog on a single-threaded apartment UI thread and runs its message loop
 * until the application exits.
 */
using System;
using System.Windows.Forms;

namespace RemoveLMWIN
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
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
