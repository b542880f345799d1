using System;
using System.Windows.Forms;

namespace klipboardtranslator
{
    static class Program
    {
        //the main entry point of the application
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
