/*
 * Starts GameHost in a data folder (COINPUSHER_DATA, or one under the user profile), then passes
 * it console lines until Execute returns false.
 */
using System;
using System.IO;

string data = Environment.GetEnvironmentVariable("COINPUSHER_DATA");
if (string.IsNullOrEmpty(data))
    data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "CoinPusher");
Directory.CreateDirectory(data);
GameHost.Start(data);
string line;
while ((line = Console.ReadLine()) != null)
    if (!GameHost.Execute(line)) return;
// Runs only when input ends, because a false result from Execute returns before this line.
GameHost.Execute("quit");
