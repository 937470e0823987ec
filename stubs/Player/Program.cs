// The host's part (a stand-in for the Unity player): starts the game as Unity's player would. It loads the game's assemblies that sit
// beside it, sets Application from the command line, calls the [RuntimeInitializeOnLoadMethod] methods in Unity's order and runs frames
// until Application.Quit or -frames N. It knows no game class.
//   Player [Unity-style arguments] [-frames N] [-input FILE] [-screen FRAME,...] [-dataPath DIR]
//   -input FILE: lines "FRAME press KEY", "FRAME release KEY" (Input System key and gamepad button names), "FRAME click X Y",
//     "FRAME touch X Y" (a finger down, or moved while down), "FRAME untouch" and "FRAME type TEXT" (TEXT typed into the focused
//     text field; "-" types a line read from standard input).
//   -platform WindowsPlayer: Application.platform (LinuxPlayer without it), read by the game from its command line.
//   -screen FRAME,...: prints what OnGUI drew on those frames, and the clips the audio sources are playing then.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        static bool BuiltAgainstEngine(string dll)
        {
            try
            {
                using var pe = new System.Reflection.PortableExecutable.PEReader(File.OpenRead(dll));
                if (!pe.HasMetadata) return false;
                var md = System.Reflection.Metadata.PEReaderExtensions.GetMetadataReader(pe);
                return md.AssemblyReferences.Any(r => md.GetString(md.GetAssemblyReference(r).Name) == "UnityEngine");
            }
            catch (BadImageFormatException) { return false; }
        }

        public static int Main(string[] args)
        {
            int frames = -1; string inputFile = null, dataPath = null; var screens = new HashSet<int>();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "-frames": frames = int.Parse(value, CultureInfo.InvariantCulture); i++; break;
                    case "-input": inputFile = value; i++; break;
                    case "-dataPath": dataPath = value; i++; break;
                    case "-screen": foreach (string f in value.Split(',', StringSplitOptions.RemoveEmptyEntries)) screens.Add(int.Parse(f, CultureInfo.InvariantCulture)); i++; break;
                }
            }
            var script = new Dictionary<int, List<string[]>>();
            if (inputFile != null)
                foreach (string line in File.ReadAllLines(inputFile))
                {
                    string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (f.Length < 2 || f[0].StartsWith("#", StringComparison.Ordinal)) continue;
                    int frame = int.Parse(f[0], CultureInfo.InvariantCulture);
                    if (!script.TryGetValue(frame, out var list)) script[frame] = list = new List<string[]>();
                    list.Add(f.Skip(1).ToArray());
                }

            // The game's assemblies are those built against the engine, as a Unity player loads its scripting assemblies.
            foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
                if (BuiltAgainstEngine(dll)) Assembly.Load(AssemblyName.GetAssemblyName(dll));

            string[] commandLine = new[] { Environment.ProcessPath ?? "Syvotix" }.Concat(args).ToArray();
            PlayerLoopHost.Initialize(commandLine, dataPath != null ? Path.GetFullPath(dataPath) : null);
            PlayerLoopHost.RealTime = frames < 0;
            PlayerLoopHost.FrameInput += frame =>
            {
                if (!script.TryGetValue(frame, out var steps)) return;
                foreach (string[] step in steps)
                {
                    if (step[0] == "press") UnityEngine.InputSystem.InputHost.Press(step[1]);
                    else if (step[0] == "release") UnityEngine.InputSystem.InputHost.Release(step[1]);
                    else if (step[0] == "click" && step.Length >= 3) GUIHost.Click(float.Parse(step[1], CultureInfo.InvariantCulture), float.Parse(step[2], CultureInfo.InvariantCulture));
                    else if (step[0] == "touch" && step.Length >= 3) UnityEngine.InputSystem.InputHost.Touch(float.Parse(step[1], CultureInfo.InvariantCulture), float.Parse(step[2], CultureInfo.InvariantCulture));
                    else if (step[0] == "untouch") UnityEngine.InputSystem.InputHost.Untouch();
                    else if (step[0] == "type" && step.Length >= 2) GUIHost.Type(step[1] == "-" ? Console.ReadLine() ?? "" : string.Join(" ", step.Skip(1)));
                }
            };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; Application.Quit(); });
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, context => { context.Cancel = true; Application.Quit(); });

            PlayerLoopHost.RunStartup();
            int run = 0;
            while (!PlayerLoopHost.QuitRequested && (frames < 0 || run < frames))
            {
                PlayerLoopHost.RunFrame();
                run++;
                if (screens.Contains(Time.frameCount))
                {
                    Console.WriteLine("=== screen at frame " + Time.frameCount + " ===");
                    Console.WriteLine(GUIHost.Describe());
                    foreach (AudioSource source in UnityEngine.Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None))
                        if (source.isPlaying) Console.WriteLine("Audio [" + source.name + "] " + source.clip.name);
                }
            }
            PlayerLoopHost.Shutdown();
            return Application.ExitCode;
        }

    }
}
