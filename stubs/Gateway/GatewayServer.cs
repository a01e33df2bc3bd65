// Stand-in for the game's server (the gateway that MobileConnect posts to): the real one is not
// rebuilt. A small HTTP server on 127.0.0.1 answering MobileConnect's commands as
// shared/PROTOCOL.md describes, with accounts from its arguments or a file, state kept in memory
// (or in a JSON file with --state). Options, each with a value:
//   --port N              (the console start only; default 8400)
//   --account name:pass   an account (repeatable); --accounts FILE: one name:pass a line
//   --buddy a:b           a and b are buddies (repeatable)
//   --error N             every command but ajAu answers {s:false, eN:N}
//   --gem-allowance N     gems an account may receive per window (10000), --gem-wait S its length (86400)
//   --joey-wait S         seconds before a device may send another Joey (86400)
//   --state FILE          load the state from FILE if it is there and save it after each command
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using skCollisionDetectors;

/// <summary>
/// Start builds the server. The constructor loads any --state file first, then applies the
/// arguments as name/value pairs, so accounts and buddies given on the command line are added to
/// the loaded ones or update them. It then starts the listener and one background thread, which
/// takes requests one at a time. For each request, Serve reads the body and Answer splits the form.
/// Under m_lock, Handle checks the client version, then login, the --error setting and the token
/// before a command runs, and Answer writes the --state file after each request. Stop closes the
/// listener, which ends the thread's wait, and joins the thread; Find takes the same lock as
/// request handling.
/// </summary>
public sealed class GatewayServer
{
    public sealed class Account
    {
        public string Name { get; set; }
        public string Password { get; set; }
        public long Id { get; set; }
        public bool HasScore { get; set; }
        public int Best { get; set; }
        /// <summary>The pickup counts of the best run, index 0..8 for the keys "1".."9".</summary>
        public int[] Counts { get; set; } = new int[9];
        public List<string> Buddies { get; set; } = new List<string>();
        public long Gems { get; set; }
        public long GemsUsed { get; set; }
        public long GemWindowStart { get; set; }
        public bool HasJoey { get; set; }
    }

    public sealed class State
    {
        public List<Account> Accounts { get; set; } = new List<Account>();
        public Dictionary<string, long> Tokens { get; set; } = new Dictionary<string, long>();
        public Dictionary<string, long> DeviceJoeys { get; set; } = new Dictionary<string, long>();
    }

    public const string ClientVersion = "1.0";
    private static readonly string[] Commands = { "ajGb", "ajGlb", "ajHs", "ajGm", "ajGju", "ajJo" };
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    private readonly HttpListener m_listener = new HttpListener();
    private readonly Thread m_thread;
    private readonly object m_lock = new object();
    private readonly string m_statePath;
    private readonly State m_state = new State();

    public int Port { get; }
    public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }
    /// <summary>Not 0: every command but ajAu answers {s:false, eN:Error}.</summary>
    public int Error { get; set; }
    public long GemAllowance { get; set; } = 10000;
    public long GemWaitSeconds { get; set; } = 86400;
    public long JoeyWaitSeconds { get; set; } = 86400;
    /// <summary>Unix seconds; tests may replace it to pass the waits.</summary>
    public Func<long> Clock { get; set; } = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    /// <summary>Where each command and reply is written (the console start); null: nowhere.</summary>
    public TextWriter Log { get; set; }

    /// <summary>Serves on 127.0.0.1:port (0: a free port) with the options above.</summary>
    public static GatewayServer Start(int port, params string[] args)
    {
        return new GatewayServer(port == 0 ? FreePort() : port, args);
    }

    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--port");
        GatewayServer server = Start(i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : 8400, args);
        server.Log = Console.Out;
        Console.WriteLine("Gateway stand-in on " + server.Url + " with " + server.m_state.Accounts.Count + " accounts; Ctrl+C stops it");
        Thread.Sleep(Timeout.Infinite);
    }

    private GatewayServer(int port, string[] args)
    {
        Port = port;
        int s = Array.IndexOf(args, "--state");
        if (s >= 0 && s + 1 < args.Length)
        {
            m_statePath = args[s + 1];
            if (File.Exists(m_statePath)) m_state = JsonSerializer.Deserialize<State>(File.ReadAllText(m_statePath));
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            if (i + 1 >= args.Length) throw new ArgumentException("option without a value: " + args[i]);
            Option(args[i], args[i + 1]);
        }
        m_listener.Prefixes.Add(Url);
        m_listener.Start();
        m_thread = new Thread(Serve) { IsBackground = true, Name = "Gateway" };
        m_thread.Start();
    }

    public void Stop()
    {
        m_listener.Close();
        m_thread.Join();
    }

    /// <summary>The account of that name, or null.</summary>
    public Account Find(string name)
    {
        lock (m_lock) return m_state.Accounts.Find(a => a.Name == name);
    }

    private void Option(string name, string value)
    {
        switch (name)
        {
            case "--port": case "--state": break;
            case "--account": AddAccount(value); break;
            case "--accounts":
                foreach (string line in File.ReadAllLines(value))
                    if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) AddAccount(line.Trim());
                break;
            case "--buddy":
                string[] pair = Split(value);
                Account a = Find(pair[0]), b = Find(pair[1]);
                if (a == null || b == null) throw new ArgumentException("--buddy names an unknown account: " + value);
                if (!a.Buddies.Contains(b.Name)) a.Buddies.Add(b.Name);
                if (!b.Buddies.Contains(a.Name)) b.Buddies.Add(a.Name);
                break;
            case "--error": Error = int.Parse(value, Inv); break;
            case "--gem-allowance": GemAllowance = long.Parse(value, Inv); break;
            case "--gem-wait": GemWaitSeconds = long.Parse(value, Inv); break;
            case "--joey-wait": JoeyWaitSeconds = long.Parse(value, Inv); break;
            default: throw new ArgumentException("unknown option: " + name);
        }
    }

    private static string[] Split(string nameColonValue)
    {
        int colon = nameColonValue.IndexOf(':');
        if (colon <= 0) throw new ArgumentException("expected name:value, got " + nameColonValue);
        return new[] { nameColonValue.Substring(0, colon), nameColonValue.Substring(colon + 1) };
    }

    private void AddAccount(string nameColonPassword)
    {
        string[] pair = Split(nameColonPassword);
        Account a = Find(pair[0]);
        if (a == null)
        {
            // Ids above 32 bits, as the client reads them as 64-bit numbers.
            long id = Math.Max(1L << 32, m_state.Accounts.Select(x => x.Id).DefaultIfEmpty(0).Max()) + 1;
            a = new Account { Name = pair[0], Id = id };
            m_state.Accounts.Add(a);
        }
        a.Password = pair[1];
    }

    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = m_listener.GetContext(); }
            catch (Exception) { return; } // stopped
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes(Answer(body));
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception e) { Log?.WriteLine(e.Message); context.Response.Abort(); }
        }
    }

    /// <summary>A form body (c, qId, j) to the reply body "j=json&amp;qId=n".</summary>
    private string Answer(string body)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string field in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = field.IndexOf('=');
            form[WebUtility.UrlDecode(eq < 0 ? field : field.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(field.Substring(eq + 1));
        }
        form.TryGetValue("c", out string command);
        form.TryGetValue("qId", out string q);
        int.TryParse(q, NumberStyles.Integer, Inv, out int qId);
        Dictionary<string, object> reply;
        lock (m_lock)
        {
            try
            {
                using (JsonDocument j = JsonDocument.Parse(form.TryGetValue("j", out string text) ? text : string.Empty))
                    reply = j.RootElement.ValueKind == JsonValueKind.Object ? Handle(command, j.RootElement) : Reply(false, "eN", 400);
            }
            catch (JsonException) { reply = Reply(false, "eN", 400); }
            catch (Exception e) { Log?.WriteLine(e); reply = Reply(false, "eN", 500); }
            if (m_statePath != null) File.WriteAllText(m_statePath, JsonSerializer.Serialize(m_state));
        }
        // The client splits the body on '&' and '=': JSON has them only inside strings, escaped here.
        string json = JsonSerializer.Serialize(reply).Replace("&", "\\u0026").Replace("=", "\\u003D");
        Log?.WriteLine(command + " qId=" + qId + " -> " + json);
        return "j=" + json + "&qId=" + qId;
    }

    private Dictionary<string, object> Handle(string command, JsonElement j)
    {
        if (!(j.TryGetProperty("cCv", out JsonElement version) && version.ValueKind == JsonValueKind.String && version.GetString() == ClientVersion))
            return Reply(false, "eN", 2);
        if (command == "ajAu") return Login(Decode(j, "ajUsr"), Decode(j, "ajPss"));
        if (Error != 0) return Reply(false, "eN", Error);
        if (Array.IndexOf(Commands, command) < 0) return Reply(false, "eN", 404);
        Account a = Authorized(Decode(j, "ajAuTk"), Decode(j, "ajUid"));
        if (a == null) return Reply(false, "eN", 403);
        string device = Decode(j, "ajDev") ?? string.Empty;
        bool deviceSent = m_state.DeviceJoeys.TryGetValue(device, out long sentAt);
        int joeyWait = deviceSent ? SecondsLeft(sentAt + JoeyWaitSeconds) : 0;
        switch (command)
        {
            case "ajGb":
                return Reply(true, "ajBl", Board(a.Buddies.Select(n => m_state.Accounts.Find(x => x.Name == n)).Where(x => x != null).Append(a), "ajBn"));
            case "ajGlb":
                return Reply(true, "ajLb", Board(m_state.Accounts.Where(x => x.HasScore), "ajUsr"));
            case "ajHs":
                return SetScore(a, j);
            case "ajGm":
                return MoveGems(a, Decode(j, "ajgA"));
            case "ajGju":
                return Reply(true, "ajJU", deviceSent, "ajUJU", a.HasJoey, "tlS", joeyWait);
            default: // ajJo, the last of Commands
                if (joeyWait > 0) return Reply(false, "tlS", joeyWait);
                m_state.DeviceJoeys[device] = Clock();
                a.HasJoey = true;
                return Reply(true, "ajJU", true);
        }
    }

    private Dictionary<string, object> Login(string name, string password)
    {
        Account a = m_state.Accounts.Find(x => x.Name == name);
        if (a == null || password != a.Password) return Reply(false);
        string token = Guid.NewGuid().ToString("N");
        m_state.Tokens[token] = a.Id;
        return Reply(true, "ajAuTk", Encode(token), "ajUid", Encode(a.Id.ToString(Inv)));
    }

    private Account Authorized(string token, string uid)
    {
        if (token == null || !m_state.Tokens.TryGetValue(token, out long id) || uid != id.ToString(Inv)) return null;
        return m_state.Accounts.Find(x => x.Id == id);
    }

    /// <summary>ajHs = E(score * 5), ajHsMd["k"] = E(count * 3.k); the best run is kept.</summary>
    private Dictionary<string, object> SetScore(Account a, JsonElement j)
    {
        if (!long.TryParse(Decode(j, "ajHs"), NumberStyles.None, Inv, out long score5) || score5 % 5 != 0 || score5 / 5 > int.MaxValue)
            return Reply(false);
        int[] counts = new int[9];
        bool hasMeta = j.TryGetProperty("ajHsMd", out JsonElement meta) && meta.ValueKind == JsonValueKind.Object;
        for (int k = 1; hasMeta && k <= 9; k++)
        {
            if (!meta.TryGetProperty(k.ToString(Inv), out _)) continue;
            if (!float.TryParse(Decode(meta, k.ToString(Inv)), NumberStyles.Float, Inv, out float value) || value < 0)
                return Reply(false);
            counts[k - 1] = (int)Math.Round(value / float.Parse("3." + k, Inv));
        }
        if (!a.HasScore || score5 / 5 > a.Best)
        {
            a.HasScore = true;
            a.Best = (int)(score5 / 5);
            a.Counts = counts;
        }
        return Reply(true);
    }

    /// <summary>ajgA = E(gems * 3): moves what the allowance of the current window still takes.</summary>
    private Dictionary<string, object> MoveGems(Account a, string amount)
    {
        if (!long.TryParse(amount, NumberStyles.None, Inv, out long gems3) || gems3 % 3 != 0) return Reply(false);
        if (Clock() >= a.GemWindowStart + GemWaitSeconds)
        {
            a.GemWindowStart = Clock();
            a.GemsUsed = 0;
        }
        long left = Math.Max(0, GemAllowance - a.GemsUsed);
        int wait = SecondsLeft(a.GemWindowStart + GemWaitSeconds);
        if (left == 0) return Reply(false, "tdG", 0, "tlS", wait);
        long moved = Math.Min(gems3 / 3, left);
        a.GemsUsed += moved;
        a.Gems += moved;
        return Reply(true, "tdG", moved, "trG", left - moved, "tlS", wait);
    }

    private static List<Dictionary<string, object>> Board(IEnumerable<Account> accounts, string nameKey)
    {
        return accounts.OrderByDescending(x => x.Best).ThenBy(x => x.Name, StringComparer.Ordinal).Take(50)
            .Select(x => new Dictionary<string, object>
            {
                [nameKey] = x.Name,
                ["ajHs"] = x.Best,
                ["ajHsMd"] = Enumerable.Range(1, 9).ToDictionary(k => k.ToString(Inv), k => x.Counts[k - 1]),
            }).ToList();
    }

    private int SecondsLeft(long until)
    {
        return (int)Math.Clamp(until - Clock(), 0, int.MaxValue);
    }

    private static Dictionary<string, object> Reply(bool s, params object[] pairs)
    {
        Dictionary<string, object> reply = new Dictionary<string, object> { ["s"] = s };
        for (int i = 0; i + 1 < pairs.Length; i += 2) reply[(string)pairs[i]] = pairs[i + 1];
        return reply;
    }

    /// <summary>E(x) of the protocol: WWW.EscapeURL(ServerData.Process(x)).</summary>
    private static string Encode(string value)
    {
        return WebUtility.UrlEncode(ServerData.Process(value));
    }

    /// <summary>Undoes E(): a missing, non-string or undecodable field gives null.</summary>
    private static string Decode(JsonElement j, string key)
    {
        if (!j.TryGetProperty(key, out JsonElement value) || value.ValueKind != JsonValueKind.String) return null;
        try { return ServerData.DeProcess(WebUtility.UrlDecode(value.GetString())); }
        catch (FormatException) { return null; }
    }
}
