// Stand-in of the Trakt and fanart.tv servers for local runs (not the real services).
// Usage: dotnet run --project stubs/TraktServer [[--urls] URL]   (default http://127.0.0.1:5080)
var url = args.SkipWhile(a => a == "--urls").FirstOrDefault() ?? "http://127.0.0.1:5080";
var address = await TraktServer.StandInServer.StartAsync(url);
Console.WriteLine($"Trakt and fanart.tv stand-in listening on {address} (Ctrl+C to stop)");
await Task.Delay(Timeout.Infinite); // the server leaves Ctrl+C alone, so Ctrl+C ends this process
