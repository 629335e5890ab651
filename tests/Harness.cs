using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time, each on a world started anew.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(output);
        Program.Start();
    }

    /// Runs the commands as typed at the example's prompt and returns what they printed.
    protected string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands) Program.Run(command);
        return output.ToString().Substring(from);
    }

    /// The names of the sounds played in some output, in order ("sound: sons/NAME").
    protected static string[] Sounds(string text) =>
        text.Split('\n').Where(l => l.StartsWith("sound: sons/")).Select(l => l.Substring(12).Replace(" (loop)", "").Trim()).ToArray();

    protected static GameObject Find(string name) => GameObject.Find(name);
}
