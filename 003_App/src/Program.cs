using System;

namespace App
{
    /// <summary>
    /// The program's start: each part is joined here.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            RalviNia.Settings.LoadFromDisk();
            return 0;
        }
    }
}
