/*
 * Starts the application by running Form1 as the main window on a single-threaded apartment
 * thread.
 */
using System;
using System.Windows.Forms;

namespace GpsTracer
{
    static class Program
    {
        /// <summary>
        /// Точка входа
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
