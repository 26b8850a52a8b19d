// The host's console: one command a line on standard input (see README), the screen after each.
using System;
using RoadSafety.Host;

var host = new HostDriver(() => new RoadSafety.App());
Console.WriteLine(host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0) continue;
    if (line.Trim() == "quit") break;
    Console.WriteLine("> " + line);
    try
    {
        Console.WriteLine(host.Execute(line));
    }
    catch (Exception e)
    {
        Console.WriteLine("refused: " + e.Message);
    }
}
