// The start: plays the native app and the phone's screen. Usage: LANGUAGE MODEL_URL, then commands
// on standard input (send, touch, move, release, wait, screen), one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

// Starts the scenes with the language and model URL, then runs one command per input line until
// input ends or the app quits. Touch, move and release set the single finger and run one frame;
// wait runs frames until game time has moved on by the given seconds; screen prints each active
// object with its components.
Scenes.Start(args[0], args[1]);
string line;
while (!Engine.Quit && (line = Console.ReadLine()) != null)
{
    // For "send Manager ChangeLanguage en", w[1] is the object, w[2] the method and the rest,
    // rejoined with single spaces, the argument; with only three words the argument is null.
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) continue;
    if (w[0] == "send" && w.Length > 2)
    {
        var target = GameObject.Find(w[1]);
        // Find only sees active objects, so an inactive one also gets this reply.
        if (target == null) Console.WriteLine("no object " + w[1] + " on the screen");
        else target.SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
    }
    else if (w[0] == "touch" && w.Length == 3) { Engine.Touch(float.Parse(w[1]), float.Parse(w[2])); Frame(); }
    else if (w[0] == "move" && w.Length == 3) { Engine.Move(float.Parse(w[1]), float.Parse(w[2])); Frame(); }
    else if (w[0] == "release") { Engine.Release(); Frame(); }
    else if (w[0] == "wait" && w.Length == 2)
        for (float end = Time.time + float.Parse(w[1]); Time.time < end && !Engine.Quit;) Frame();
    else if (w[0] == "screen") PrintScreen();
    else Console.WriteLine("unknown command: " + line);
}

// One frame, paced to real time as on the phone.
static void Frame()
{
    Engine.Frame();
    // Engine.Frame sets Time.deltaTime; with no target frame rate set it is 1/30 s, so this sleeps
    // 33 ms.
    Thread.Sleep((int)(Time.deltaTime * 1000));
}

static void PrintScreen()
{
    foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
    {
        var t = o.transform;
        var seen = new List<string> { $"{o.name}: at {t.position} rotation {t.rotation.eulerAngles} scale {t.localScale}" };
        foreach (var c in o.GetComponents<Component>())
        {
            string hidden = c is Graphic g && !g.shown ? " (hidden)" : "";
            // The first matching arm wins, so SpriteRenderer precedes Renderer; enabled components
            // of other types give null, dropped when printed.
            seen.Add(c switch
            {
                Text x => $"text \"{x.text}\"{hidden}",
                RawImage x => $"image {x.texture?.name}{hidden}",
                Image x => $"image {x.sprite?.name ?? "(no sprite)"} {x.color} fill {x.fillAmount:0.##}{hidden}",
                SpriteRenderer x => $"sprite {x.sprite?.name}" + (x.enabled ? "" : " (hidden)"),
                Renderer x => x.enabled ? "mesh shown" : "mesh hidden",
                VideoPlayer x => $"video {(x.isPlaying ? "playing" : "paused")} at {x.time:0.0} s",
                Button x => x.enabled ? "button" : "button disabled",
                Canvas x => x.enabled ? "canvas" : "canvas hidden",
                Behaviour x when !x.enabled => x.GetType().Name + " off",
                _ => null
            });
        }
        Console.WriteLine(string.Join("; ", seen.Where(s => s != null)));
    }
}
