// Stands in for the Unity player: starts the scene, prints the current view, then carries out one command a line
// from standard input, printing the view after each.
using System;

public static class Program
{
    public static void Main()
    {
        Scene.Start();
        Console.Write(Scene.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "")
                continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Scene.Command(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.Write(Scene.Describe());
        }
    }
}
