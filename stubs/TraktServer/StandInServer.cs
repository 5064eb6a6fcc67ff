// Stand-in of the Trakt and fanart.tv servers for local runs (not the real services).
using System.Security.Cryptography;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using History = System.Collections.Generic.Dictionary<(int Show, int Season, int Episode), System.Collections.Generic.List<System.DateTime>>;

namespace TraktServer;

public static class StandInServer
{
    /// <summary>Starts a server with its own state; returns its base address, e.g. "http://127.0.0.1:45123".</summary>
    public static async Task<string> StartAsync(string url = "http://127.0.0.1:0")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton<IHostLifetime, NoLifetime>(); // Ctrl+C is left to the hosting process
        builder.Services.ConfigureHttpJsonOptions(o => Data.Configure(o.SerializerOptions));
        var app = builder.Build();
        new Api(Data.Load()).Map(app);
        await app.StartAsync();
        return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
    }

    sealed class NoLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}

class Api(List<ShowData> shows)
{
    readonly Dictionary<string, History> devices = [], tokens = []; // device code or access token -> a user's history
    readonly object gate = new();

    public void Map(WebApplication app)
    {
        app.MapGet("/shows/trending", () => shows.OrderByDescending(s => s.Watchers).Select(s => new { s.Watchers, Show = Brief(s) }));
        app.MapGet("/search/show", (string query) => shows
            .Where(s => !string.IsNullOrEmpty(query) && s.Title.Contains(query, StringComparison.OrdinalIgnoreCase))
            .Select(s => new { Type = "show", Score = Math.Round(100.0 * query.Length / s.Title.Length, 1), Show = Brief(s) }));
        app.MapGet("/shows/{id:int}", Summary);
        app.MapGet("/shows/{id:int}/seasons", Seasons);
        app.MapGet("/shows/{id:int}/seasons/{number:int}/episodes", Episodes);
        app.MapPost("/oauth/device/code", DeviceCode);
        app.MapPost("/oauth/device/token", Token);
        app.MapGet("/sync/watched/shows", Watched);
        app.MapPost("/sync/history", (HttpRequest request, HistoryBody body) => Change(request, body, true));
        app.MapPost("/sync/history/remove", (HttpRequest request, HistoryBody body) => Change(request, body, false));
        // Any api_key sent is ignored here, while fanart.tv refuses requests without a valid key.
        app.MapGet("/v3/tv/{tvdb:int}", Fanart);
    }

    ShowData Find(int trakt) => shows.FirstOrDefault(s => s.Trakt == trakt);
    static bool Aired(EpisodeData e) => e.FirstAired <= DateTime.UtcNow;
    static IEnumerable<EpisodeData> Regular(ShowData s) => s.Seasons.Where(n => n.Number > 0).SelectMany(n => n.Episodes);
    static object Ids(ShowData s) => new { s.Trakt, s.Slug, s.Tvdb, s.Imdb, s.Tmdb };
    static object Brief(ShowData s) => new { s.Title, s.Year, Ids = Ids(s) };
    static string NewCode(int bytes) => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(bytes));

    IResult Summary(int id) => Find(id) is not { } s ? Results.NotFound() : Results.Ok(new
    {
        s.Title, s.Year, Ids = Ids(s), s.Overview, FirstAired = Regular(s).Min(e => e.FirstAired),
        s.Runtime, s.Certification, s.Network, s.Country, s.Trailer, s.Homepage, s.Status,
        s.Rating, s.Votes, s.Language, s.Genres, AiredEpisodes = Regular(s).Count(Aired),
    });

    IResult Seasons(int id) => Find(id) is not { } s ? Results.NotFound() : Results.Ok(s.Seasons.Select(n => new
    {
        n.Number, Ids = new { n.Trakt, n.Tvdb }, s.Rating, s.Votes,
        EpisodeCount = n.Episodes.Count, AiredEpisodes = n.Episodes.Count(Aired),
        Title = n.Number == 0 ? "Specials" : $"Season {n.Number}", n.Overview, n.Episodes.FirstOrDefault()?.FirstAired, s.Network,
    }));

    IResult Episodes(int id, int number) => Find(id)?.Seasons.FirstOrDefault(n => n.Number == number) is not { } season
        ? Results.NotFound()
        : Results.Ok(season.Episodes.Select(e => new { Season = number, e.Number, e.Title, Ids = new { e.Trakt, e.Tvdb }, e.Overview, e.FirstAired }));

    IResult Fanart(int tvdb) => shows.FirstOrDefault(s => s.Tvdb == tvdb && s.Fanart != null) is not { } s
        ? Results.NotFound()
        : Results.Ok(new { Name = s.Title, ThetvdbId = $"{s.Tvdb}", s.Fanart.Tvposter, s.Fanart.Tvbanner, s.Fanart.Hdtvlogo });

    object DeviceCode()
    {
        var code = NewCode(20);
        lock (gate) devices[code] = [];
        return new
        {
            DeviceCode = code, UserCode = RandomNumberGenerator.GetString("ABCDEFGHJKLMNPQRSTUVWXYZ23456789", 8),
            VerificationUrl = "https://trakt.tv/activate", ExpiresIn = 600, Interval = 5,
        };
    }

    // Stands in for the sign-in service: every known device code counts as approved at once.
    IResult Token(TokenRequest body)
    {
        var token = NewCode(32);
        lock (gate)
        {
            // An unknown code gives 400 here, where Trakt answers 404. A code can be exchanged any
            // number of times and never expires despite ExpiresIn. The client id and secret are
            // never checked.
            if (body?.Code == null || !devices.TryGetValue(body.Code, out var user)) return Results.BadRequest();
            tokens[token] = user;
        }
        return Results.Ok(new
        {
            AccessToken = token, TokenType = "bearer", ExpiresIn = 7776000, RefreshToken = NewCode(32),
            Scope = "public", CreatedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
        });
    }

    // Authorization: "Bearer TOKEN", the scheme in any case. Call inside the lock.
    History User(HttpRequest request)
    {
        var parts = request.Headers.Authorization.ToString().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        return parts.Length == 2 && parts[0].Equals("bearer", StringComparison.OrdinalIgnoreCase)
            && tokens.TryGetValue(parts[1].Trim(), out var user) ? user : null;
    }

    IResult Watched(HttpRequest request)
    {
        lock (gate) // the answer is built in full inside the lock
        {
            if (User(request) is not { } user) return Results.Unauthorized();
            return Results.Ok(user.GroupBy(p => p.Key.Show).Select(g => new
            {
                Plays = g.Sum(p => p.Value.Count), LastWatchedAt = g.Max(p => p.Value.Max()), LastUpdatedAt = g.Max(p => p.Value.Max()),
                Show = Brief(Find(g.Key)),
                Seasons = g.GroupBy(p => p.Key.Season).OrderBy(n => n.Key).Select(n => new
                {
                    Number = n.Key,
                    Episodes = n.OrderBy(p => p.Key.Episode)
                        .Select(p => new { Number = p.Key.Episode, Plays = p.Value.Count, LastWatchedAt = p.Value.Max() }).ToList(),
                }).ToList(),
            }).OrderByDescending(w => w.LastWatchedAt).ToList());
        }
    }

    // Adds a play for, or removes, each sent episode that exists in the data.
    IResult Change(HttpRequest request, HistoryBody body, bool add)
    {
        int count = 0;
        lock (gate)
        {
            if (User(request) is not { } user) return Results.Unauthorized();
            foreach (var sent in body?.Shows ?? [])
            {
                var show = Find(sent.Ids?.Trakt ?? 0) ?? shows.FirstOrDefault(s => s.Tvdb == sent.Ids?.Tvdb);
                if (show == null) continue;
                foreach (var season in sent.Seasons ?? [])
                    foreach (var episode in season.Episodes ?? [])
                    {
                        var key = (show.Trakt, season.Number, episode.Number);
                        if (!show.Seasons.Any(n => n.Number == key.Item2 && n.Episodes.Any(e => e.Number == key.Item3))) continue;
                        if (!add) { count += user.Remove(key) ? 1 : 0; continue; }
                        if (!user.TryGetValue(key, out var plays)) user[key] = plays = [];
                        plays.Add(episode.WatchedAt ?? season.WatchedAt ?? DateTime.UtcNow);
                        count++;
                    }
            }
        }
        var counts = new { Movies = 0, Episodes = count };
        var none = Array.Empty<object>();
        // NotFound is always empty here, whereas Trakt lists the sent items it could not match.
        var notFound = new { Movies = none, Shows = none, Seasons = none, Episodes = none };
        return add ? Results.Ok(new { Added = counts, NotFound = notFound }) : Results.Ok(new { Deleted = counts, NotFound = notFound });
    }
}
