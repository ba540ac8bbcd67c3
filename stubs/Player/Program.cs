// The player: plays the engine's part. Loads a scene, runs 0.5 s of frames, then plays one
// command a line from standard input until its end, quit or Application.Quit, and then
// unloads the scene.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Player SCENE [--data DIR] [--save DIR]");
                return 2;
            }
            string data = "src/Assets", save = ".";
            for (var i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--save") save = args[i + 1];
            }
            var session = new Session(args[0], Path.GetFullPath(data), Path.GetFullPath(save));
            Console.Write(session.TakeOutput());
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
                Console.Write(session.Run(line));
            EngineHost.UnloadScene();
            Console.Write(session.TakeOutput());
            return 0;
        }
    }
}
