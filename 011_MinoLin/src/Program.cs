using System;
using System.Windows.Forms;

namespace MinoLin {
    static class Program {
        /// <summary>
        /// The first argument is the switch; Form1 does its work in the constructor and ends the process there.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            Application.Run(args.Length > 0 ? new Form1(args[0]) : new Form1());
        }
    }
}
