using System;

/// <summary>
/// Reads one frame a line from standard input and prints one line a frame.
/// </summary>
public class Program
{
    public static void Main()
    {
        Host host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(host.Step(line));
    }
}
