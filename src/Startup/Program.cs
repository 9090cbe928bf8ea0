using System;
using System.Windows.Forms;

namespace Startup
{
    static class Launcher
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Blocks until MainForm closes; the application exits when Run returns.
            Application.Run(new Snap2Face.MainForm());
        }
    }
}
