// The start: `dotnet run --project example [--data FOLDER] [--gateway URL]`, then commands on
// standard input (frames N, tap, tilt X, key escape, press OBJECT [METHOD], drag OBJECT DX, type TEXT,
// pause, resume, show, quit). The game's Debug output is printed.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jumper");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--gateway") Host.Gateway = args[++i];
        }
        Host.Start(data);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Run(line)) break;
        }
        Host.Stop();
        return 0;
    }
}
