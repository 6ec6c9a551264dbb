// The start: loads the main menu, then reads commands, one a line, until the input ends.
using System;

Host.Start(args.Length > 0 ? args[0] : null);
Console.WriteLine(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
	Host.Command(line);
