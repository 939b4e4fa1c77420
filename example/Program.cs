using System;

/// <summary>
/// The start: does the engine's part. It builds the scene, runs the frame loop, opens the NormalRun
/// window and reads one command a line until quit or the end of the input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        ReactorScene.Build();
        var shell = new ReactorShell(Console.Out);
        Console.WriteLine("NormalRun is open. Commands: tap, hover, unhover, press, hold, wait, show, hide, open, mode, load, save, unhook, hook, scan, state, quit.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!shell.Run(line))
            {
                return;
            }
        }
        shell.Run("quit");
    }
}
