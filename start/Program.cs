// The start program: runs the game from Main as Unity's player would, one input line a command
// (press KEY, hold KEY FRAMES, down KEY, up KEY, wait FRAMES, screen, quit; pads: attach PAD, detach PAD,
// padpress PAD BUTTON, padhold PAD BUTTON FRAMES, stick PAD X Y; touches: touch X Y, drag X1 Y1 X2 Y2 FRAMES).
// Saves and preferences go to --saves DIR, else $GAME_SAVE_DIR, else ./saves.
using System;

string saves = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "saves";
int at = Array.IndexOf(args, "--saves");
if (at >= 0 && at + 1 < args.Length) saves = args[at + 1];
System.IO.Directory.CreateDirectory(saves);
GameHost.Boot(System.IO.Path.GetFullPath(saves));
string line;
while ((line = Console.ReadLine()) != null && GameHost.Command(line, Console.Out)) { }
return 0;
