// Stand-in for the VallaTro app server: start it on 127.0.0.1 (--port N, 0 = any free port; --data FILE instead of data.json).
var port = Array.IndexOf(args, "--port") is var i && i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : 5080;
var data = Array.IndexOf(args, "--data") is var j && j >= 0 && j + 1 < args.Length ? args[j + 1] : null;
var (app, url) = await VallaTro.Server.ServerHost.StartAsync(port, data);
Console.WriteLine($"VallaTro server stand-in listening on {url}");
await app.WaitForShutdownAsync();
