// The start's entry: `dotnet run --project start [--prefs FILE] [--players FILE] [--servers URLS]`, then typed commands on
// standard input (show, click PATH, touch X Y, drag X1 Y1 X2 Y2, back, wait N, quit). PlayerPrefs are kept
// in the user's data folder unless --prefs or the MINIGOLF_PREFS variable names a file; the game server's
// players likewise, unless --players or the GAME_STANDIN_PLAYERS variable names a file. --servers URLS (or
// the MINIGOLF_SERVERS variable) uses the server stand-ins of another start, at the addresses that it
// prints (its resource server's, then its push server's), instead of starting its own.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = Environment.GetEnvironmentVariable("MINIGOLF_PREFS");
        string players = null;
        string serversUrl = Environment.GetEnvironmentVariable("MINIGOLF_SERVERS");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs")
                prefs = args[i + 1];
            if (args[i] == "--players")
                players = args[i + 1];
            if (args[i] == "--servers")
                serversUrl = args[i + 1];
        }
        Console.Out.Flush();
        GameStart.Start(prefs, null, players, serversUrl);
        try
        {
            GameStart.Run(Console.In, Console.Out, true);
        }
        finally
        {
            GameStart.Stop();
        }
        return 0;
    }
}
