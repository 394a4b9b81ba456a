// Stand-in for the browser plug-in, its page and the game's site: serves the site's ranking on a
// loopback address, starts the game and renders its frames in real time, printing what the
// screen shows, and takes the player's commands on standard input.
// Usage: dotnet run --project stubs/SilverlightHost [site address]
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

Uri site = new Uri(args.Length > 0 ? args[0] : "http://127.0.0.1:8000/");
Uri rankingAddress = new Uri(site, "ranking");
List<uint> ranking = new List<uint>();
HttpListener listener = new HttpListener();
listener.Prefixes.Add(site.AbsoluteUri);
listener.Start();
new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();

ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
    commands.Enqueue("quit");
}) { IsBackground = true }.Start();

Plugin plugin = Plugin.Start<StrikeBeatrice.App>(new Uri(site, "StrikeBeatrice.xap"));
Stopwatch clock = Stopwatch.StartNew();
long releaseAt = -1;
string shown = null;
while (true)
{
    string command;
    while (commands.TryDequeue(out command))
    {
        if (command.Trim() == "quit")
        {
            plugin.Exit();
            return 0;
        }
        Apply(command);
    }
    if (plugin.FrameNumber == releaseAt) plugin.MouseUp();
    plugin.RenderFrame();
    string screen = plugin.Page.GetType().Name + string.Concat(plugin.VisibleNamed().Select(e => " | " + e.Name + Shows(e)));
    if (screen != shown) Console.WriteLine(plugin.FrameNumber + " " + screen);
    shown = screen;
    long wait = plugin.FrameNumber * 1000 / plugin.App.Host.Settings.MaxFrameRate - clock.ElapsedMilliseconds;
    if (wait > 0) Thread.Sleep((int)wait);
}

// click: button down, up 6 frames later, as a hand's click spans several frames.
void Apply(string command)
{
    string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    string verb = words.Length > 0 ? words[0] : "";
    if (verb == "click" && words.Length == 1)
    {
        plugin.MouseDown();
        releaseAt = plugin.FrameNumber + 6;
    }
    else if (verb == "press" && words.Length == 2)
    {
        if (!plugin.Press(words[1])) Console.WriteLine("no button named " + words[1]);
    }
    else if (verb == "type" && words.Length >= 2)
    {
        if (!plugin.SetText(words[1], words.Length == 3 ? words[2] : "")) Console.WriteLine("no text box named " + words[1]);
    }
    else
    {
        Console.WriteLine("unknown command: " + command + " (click, press NAME, type NAME TEXT, quit)");
    }
}

string Shows(FrameworkElement element)
{
    object text = element is TextBlock ? ((TextBlock)element).Text
        : element is TextBox ? ((TextBox)element).Text
        : element is ButtonBase ? ((ButtonBase)element).Content : null;
    string shows = text == null ? "" : " \"" + text + "\"";
    return element.Opacity < 1 ? shows + " " + element.Opacity.ToString("0.##", CultureInfo.InvariantCulture) : shows;
}

// POST ranking keeps the entry for the run and answers its place among the scores posted so far.
void Serve(HttpListenerContext context)
{
    string answer = null;
    uint score = 0;
    if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == rankingAddress.AbsolutePath)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        if (uint.TryParse(form["score"], out score))
        {
            lock (ranking)
            {
                ranking.Add(score);
                answer = "rank " + (ranking.Count(s => s > score) + 1) + " of " + ranking.Count;
            }
            Console.WriteLine("ranking: " + form["name"] + " " + score + " -> " + answer);
        }
    }
    context.Response.StatusCode = answer == null ? 404 : 200;
    using (StreamWriter writer = new StreamWriter(context.Response.OutputStream)) writer.Write(answer ?? "not found");
}
