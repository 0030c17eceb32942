/*
 * Runs the startup check once, then loops forever, echoing each line read from the console back to
 * it.
 */
using System;
using DatabaseManager;

namespace DatabaseManager
{
    static class Program
    {
        static void Main(string[] arguments)
        {
            DBManagerCore.LaunchPortal();
            while (true)
            {
                var input = Console.ReadLine();
                Console.WriteLine(input);
            }
        }
    }
}
