using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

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
            try
            {
                if (!WelleDor.Security.GetInstance().IsLicensed())
                {
                    Console.Error.WriteLine("This copy is not licensed.");
                    return 2;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The licence could not be checked: " + ex.GetType().Name + " " + ex.Message);
                return 2;
            }
            return 0;
        }
    }
}
