/*
 * Loads the single project of a solution, given as the first argument or a default relative path,
 * and prints its compilation. Exceptions are printed in red, and the program waits for a key press
 * before exit.
 */
using ConsoleApp1;
using Microsoft.CodeAnalysis;
using System;
using System.IO;

namespace ConsoleApp1
{
    class Program1
    {
        static void Main(string[] args)
        {
            try
            {
                // The default path is resolved against the current directory, which is printed
                // next for that reason.
                string filePathRelativeToCwd = args.Length > 0  ? args[0] : "..\\..\\..\\..\\..\\Test\\Task2\\Shapes.sln";
                Console.WriteLine("Current directory: " + Directory.GetCurrentDirectory());

                Compilation compilation = AnalysisLoader_2.SingleProjectFromSolutionPath(filePathRelativeToCwd);
                Console.WriteLine(compilation.ToString());
            }
            catch (Exception e)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(e.ToString());
                Console.ResetColor();
            }

            // Keep console visible until key pressed
            Console.ReadKey();
        }
    }
}
