/*
 * Runs the host example as a player does: a fresh process on its own data folder, fed commands on
 * standard input, its output read back. A second Run on the same folder is a restart of the game.
 */
global using Xunit;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Host
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "bricks-" + Guid.NewGuid().ToString("N"));

    /// <summary>The time zone the game runs in (TZ), or null for this machine's.</summary>
    public string TimeZone;

    /// <summary>A host whose data folder already holds PlayerPrefs: the members of "ints" and of "strings", as JSON.</summary>
    public static Host WithPrefs(string ints, string strings = "")
    {
        var host = new Host();
        Directory.CreateDirectory(host.Data);
        File.WriteAllText(Path.Combine(host.Data, "prefs.json"), "{\"ints\":{" + ints + "},\"strings\":{" + strings + "}}");
        return host;
    }

    /// <summary>The PlayerPrefs file as the game last saved it.</summary>
    public string Prefs => File.ReadAllText(Path.Combine(Data, "prefs.json"));

    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(Data);
        if (TimeZone != null)
        {
            start.Environment["TZ"] = TimeZone;
        }
        using var process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.DoesNotContain("[error]", output);
        return output;
    }

    /// <summary>The text shown by the last `show` at the object whose path ends in NAME.</summary>
    public static string Shown(string output, string name)
    {
        return Shows(output, name).LastOrDefault();
    }

    public static List<string> Shows(string output, string name)
    {
        return Regex.Matches(output, @"^\S*/" + Regex.Escape(name) + @" @-?\d+,-?\d+: (.*)$", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value.TrimEnd('\r')).ToList();
    }
}
