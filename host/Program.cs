using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>The start: runs the game from its login scene at a fixed frame step; each line typed is a touch,
/// key or look at the screen (see README).</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Runner.RealTime = true;
        Runner.Start(args.Length > 1 && args[0] == "--data" ? args[1] : null);
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!Application.QuitRequested)
        {
            if (lines.TryTake(out string line))
            {
                if (line.Trim() == "quit") break;
                Console.WriteLine("> " + line.Trim());
                Console.Write(Runner.Exec(line));
            }
            else if (lines.IsCompleted) break;
            else Runner.Frame();
        }
        return 0;
    }
}
