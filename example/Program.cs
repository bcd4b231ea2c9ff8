using System;
using System.IO;

/// <summary>
/// The start: boots the game and reads typed commands on standard input, one a line, printing what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        if (string.IsNullOrEmpty(path))
            path = Path.Combine(Path.GetTempPath(), "game-data");
        Directory.CreateDirectory(path);
        Host.Boot(path, 0);
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
            Console.Write(Host.Run(line));
        // The end of input closes the app as quit does.
        if (!Host.Quit)
            Console.Write(Host.Run("quit"));
        Stubs.TimeService.Stop();
    }
}
