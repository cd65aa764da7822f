using System;
using System.Text;

/// <summary>
/// The start: builds the menu, then reads commands, one a line, until the input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                foreach (var output in Host.Run(line)) Console.WriteLine(output);
            }
            catch (Exception e)
            {
                // As Unity logs a script's exception and goes on.
                Console.Error.WriteLine(e);
            }
        }
    }
}
