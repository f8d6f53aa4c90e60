// The start: opens the Title scene, then reads one command a line (see Shell) until quit.
using System;
using System.Linq;
using UnityEngine;

Scenes.Test = args.Contains("--test");
Scenes.Register();
Engine.Launch("Title");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    // As in the engine, a script's exception is reported and the game goes on.
    try
    {
        string output = Shell.Run(line);
        if (output != string.Empty) Console.WriteLine(output);
    }
    catch (Exception exception)
    {
        Console.WriteLine("error: " + exception.Message);
    }
}
