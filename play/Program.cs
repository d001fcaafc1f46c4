// The start: does the engine's part of a Unity player. It loads "Menu", then reads one line at a
// time: "wait S" runs S seconds of frames, "click Type.Method" calls that method as a UI button
// would, any other "NAME [S]" presses that key or button for S seconds; then it prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

Directory.CreateDirectory(Application.dataPath);
Scenes.Register();
Host.Load("Menu");
Host.Frame();
string line;
while (!Host.Quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    var seconds = words.Length > 1 && words[0] != "click" ? float.Parse(words[1], CultureInfo.InvariantCulture) : 0;
    Console.WriteLine("> " + line.Trim());
    if (words[0] == "wait")
    {
        Host.Run(seconds);
    }
    else if (words[0] == "click" && words.Length > 1)
    {
        Click(words[1]);
    }
    else
    {
        Host.Press(words[0], seconds);
        Host.Run(seconds);
    }
    Console.Write(Host.ScreenText());
}

static void Click(string target)
{
    var dot = target.LastIndexOf('.');
    var type = new[] { typeof(GameManager).Assembly, typeof(Host).Assembly }.Select(a => a.GetType(target.Substring(0, Math.Max(0, dot)))).FirstOrDefault(t => t != null);
    var method = type?.GetMethod(target.Substring(dot + 1), Type.EmptyTypes);
    var script = method == null || method.IsStatic ? null : UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => type.IsInstanceOfType(m) && m.enabled);
    if (method == null || !method.IsStatic && script == null)
    {
        Console.WriteLine("Nothing to click: " + target);
        return;
    }
    try
    {
        method.Invoke(script, null);
    }
    catch (TargetInvocationException e)
    {
        Debug.LogError(e.InnerException.ToString());
    }
    Host.Run(2 * Host.Step);
}
