/*
 * Sets up the database and logs the start before the tester window runs.
 */
using System;
using System.Windows.Forms;

namespace Main
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            MyDBman.DatabaseInit();
            MyDBman.Logging("Program started");
            Application.Run(new WinTester());
        }
    }
}
