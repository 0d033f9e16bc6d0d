using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine does on a phone (scene 0, whose Splash loads scenes 1 and 2), then
/// runs the player loop in real time. Actions are read from standard input, one a line (see Actions).
/// </summary>
public static class Program
{
    public static int Main()
    {
        Actions.Clock = Actions.ClockMode.RealTime;
        Scenes.Register();
        SceneManager.LoadScene(0);

        var queue = new ConcurrentQueue<string>();
        int ended = 0;
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                queue.Enqueue(line);
            Interlocked.Exchange(ref ended, 1);
        });
        reader.IsBackground = true;
        reader.Start();

        while (true)
        {
            // Read the flag first: once it is set, every line is already queued.
            bool inputEnded = Volatile.Read(ref ended) == 1;
            string line;
            if (queue.TryDequeue(out line))
            {
                line = line.Trim();
                if (line.Length > 0 && !line.StartsWith("#"))
                    Console.WriteLine("> " + line);
                Actions.Do(line);
                if (line == "quit")
                    return 0;
            }
            else if (inputEnded)
            {
                PlayerLoop.SendApplicationQuit();
                return 0;
            }
            else
            {
                Actions.Frame();
            }
        }
    }
}
