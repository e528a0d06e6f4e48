// Stand-in for the Flow Studio (the designer), which is in no folder: the launcher (054) starts the
// studio.exe of the package it installed with the sitting key and the quoted server address. This one
// writes those arguments to started.txt beside itself, so that its start can be seen, and ends.
File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started.txt"), string.Join(" ", args));
