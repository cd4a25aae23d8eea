// A plain stand-in for the game's game server and content server (game-server.example:7075 and
// gamecontent.example), not the real ones: it serves the few calls the game makes, from the small
// files in gameserver/. It listens on 127.0.0.1:7075; the game reaches it through the setting
// http_proxy=http://127.0.0.1:7075, so requests come in proxy form and are routed by their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

public static class GameServer
{
    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    /// <summary>Options: --urls (default http://127.0.0.1:7075), --Status (the status text, default "1").</summary>
    public static WebApplication Build(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:7075");
        builder.Logging.ClearProviders();
        WebApplication app = builder.Build();
        string data = Path.Combine(AppContext.BaseDirectory, "gameserver");
        string status = app.Configuration["Status"] ?? "1";

        app.MapGet("/gamecontent/status.txt", () => Results.Text(status));

        app.MapGet("/pictures/{name}", (string name) =>
        {
            string file = Path.Combine(data, "pictures", Path.GetFileName(name));
            return File.Exists(file) ? Results.File(File.ReadAllBytes(file), "image/png") : Results.NotFound();
        });

        app.MapPost("/getusergamedata", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            if (!Signed(form)) return Results.StatusCode(StatusCodes.Status403Forbidden);
            using (JsonDocument users = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "users.json"))))
            {
                JsonElement user;
                if (!users.RootElement.TryGetProperty(form["guid"].ToString(), out user)) return Results.NotFound();
                return Results.Text(user.GetRawText(), "application/json");
            }
        });

        app.MapPost("/getConfigFile", async (HttpContext context) =>
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            if (!Signed(form)) return Results.StatusCode(StatusCodes.Status403Forbidden);
            string file = Path.Combine(data, "files", Path.GetFileName(form["filename"].ToString()));
            if (!File.Exists(file)) return Results.NotFound();
            byte[] body = File.ReadAllBytes(file);
            if (context.Request.Headers.AcceptEncoding.ToString().Contains("gzip"))
            {
                MemoryStream zipped = new MemoryStream();
                using (GZipStream gzip = new GZipStream(zipped, CompressionLevel.Optimal)) gzip.Write(body, 0, body.Length);
                body = zipped.ToArray();
                context.Response.Headers.ContentEncoding = "gzip";
            }
            return Results.Bytes(body, "text/plain");
        });
        return app;
    }

    /// <summary>
    /// The game's signature: HMAC-SHA256, keyed with udid + "Ludo" + udid, over each other field's
    /// name and value in case-insensitive name order, in Base64 with every '+' removed.
    /// </summary>
    static bool Signed(IFormCollection form)
    {
        string udid = form["udid"].ToString();
        if (udid.Length == 0) return false;
        StringBuilder message = new StringBuilder();
        foreach (string key in form.Keys.Where(k => k != "mh").OrderBy(k => k, StringComparer.CurrentCultureIgnoreCase))
            message.Append(key).Append(form[key].ToString());
        using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(udid + "Ludo" + udid)))
        {
            string hash = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(message.ToString()))).Replace("+", "");
            return hash == form["mh"].ToString();
        }
    }
}
