// The start: loads the scene "Initializer" and runs frames at 60 a second, as the engine would. Each line
// of standard input presses a key for one frame (a KeyCode name: Z, Return, DownArrow…) or waits
// ("wait 2" runs two seconds of frames); at the end of input the program stops, as it does on Application.Quit.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const float Frame = 1f / 60f;

    public static void Main()
    {
        GameScenes.Register();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"[scene] {scene.name} loaded");
        Engine.LoadSceneNow("Initializer");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            if (line.StartsWith("wait ")) Engine.Run(float.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture), Frame);
            else if (Enum.TryParse(line, out KeyCode key))
            {
                Engine.PressKey(key);
                Engine.Step(Frame);
                Engine.ReleaseKey(key);
                Engine.Step(Frame);
            }
            else Console.WriteLine($"[player] not a key or wait: {line}");
        }
        if (Engine.QuitRequested) Console.WriteLine("[player] Application.Quit");
    }
}
