// Stand-in for the game's web server: the two pages the lobby asks for, on 127.0.0.1 only.
// verificar_halloween.php answers the sync with the server's clock in field 12, and a bonus of
// credits once per device id when the server was started with one; verificar_diario.php grants
// the daily credits once per device id every 12 hours. Replies are '#'-separated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
    private static readonly TimeSpan DailyPeriod = TimeSpan.FromHours(12);
    private readonly HttpListener listener = new HttpListener();
    private readonly int syncBonus;
    private readonly HashSet<string> bonusGiven = new HashSet<string>();
    private readonly Dictionary<string, DateTime> dailyGiven = new Dictionary<string, DateTime>();

    /// <summary>Usage: GameServer PORT [SYNC_BONUS]</summary>
    public static void Main(string[] args)
    {
        using (var server = new GameServer(int.Parse(args[0]), args.Length > 1 ? int.Parse(args[1]) : 0))
        {
            Console.WriteLine("game server on 127.0.0.1:" + args[0]);
            Task.Delay(-1).Wait();
        }
    }

    public GameServer(int port, int syncBonus)
    {
        this.syncBonus = syncBonus;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
            string reply = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString["idprod"] ?? "");
            context.Response.StatusCode = reply == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(reply ?? "not found");
            context.Response.ContentType = "text/plain; charset=utf-8";
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }

    private string Answer(string path, string device)
    {
        lock (listener)
        {
            var fields = new string[13];
            fields[12] = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            if (path == "/play/verificar_halloween.php")
            {
                bool bonus = syncBonus > 0 && bonusGiven.Add(device);
                fields[0] = bonus ? "OK" : "NO";
                fields[1] = bonus ? syncBonus.ToString(CultureInfo.InvariantCulture) : "0";
                fields[2] = bonus ? "Parabéns ganhou  " + syncBonus + "  créditos de bônus" : "";
                fields[3] = bonus ? "Boa diversão" : "";
            }
            else if (path == "/play/verificar_diario.php")
            {
                bool granted = !dailyGiven.TryGetValue(device, out DateTime last) || DateTime.Now - last >= DailyPeriod;
                if (granted) dailyGiven[device] = DateTime.Now;
                fields[0] = granted ? "OK" : "NO";
            }
            else return null;
            return string.Join("#", fields);
        }
    }

    public void Dispose()
    {
        listener.Close();
    }
}
