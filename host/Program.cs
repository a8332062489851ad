using System;
using UnityEngine;

// Does the engine player's part: registers the scenes, loads the one named ("Splash" by default)
// and carries out one typed command a line until the input ends.
Scenes.Register();
Engine.Load(args.Length > 0 ? string.Join(" ", args) : "Splash");
for (string line; (line = Console.ReadLine()) != null;) Commands.Run(line);
