// The start: does Unity's part for the game. It builds the scene, runs frames in real time and
// hands each typed line to the button it names, then shows what changed on screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

    private const int frameMilliseconds = 33; // about 30 frames a second

    // the methods that the city buttons call, and each button's tag
    private static readonly Dictionary<string, string> cityButtonOfMethod = new Dictionary<string, string>
    {
        { "ToggleLoanSharkPanel", "LoanSharkButton" },
        { "ToggleBankPanel", "BankButton" },
        { "ToggleDoctorPanel", "DoctorButton" },
        { "ToggleStashPanel", "StashButton" }
    };

    public static void Main()
    {
        Dictionary<string, GameObject> scene = Scene.Build();
        Dictionary<string, string> shownTexts = new Dictionary<string, string>();
        BlockingCollection<string> clicks = new BlockingCollection<string>();

        // The player types while the frames run, so input is read on a thread of its own.
        Thread reader = new Thread(() =>
        {
            for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
            {
                clicks.Add(line);
            }

            clicks.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        Show(scene, shownTexts);
        Stopwatch frameClock = Stopwatch.StartNew();

        // The game ends with its input. A click is handled at the start of its frame.
        while (!clicks.IsCompleted)
        {
            Thread.Sleep(frameMilliseconds);
            float deltaTime = (float)frameClock.Elapsed.TotalSeconds;
            frameClock.Restart();
            bool clicked = clicks.TryTake(out string click);

            if (clicked)
            {
                Report(() => Click(scene, click.Trim()));
            }

            Report(() => Scene.RunFrame(scene, deltaTime));

            if (clicked)
            {
                Show(scene, shownTexts);
            }
        }
    }

    // As in Unity, an error is reported and play goes on.
    private static void Report(Action action)
    {
        try
        {
            action();
        }
        catch (Exception exception)
        {
            Console.WriteLine("[error] " + exception.GetType().Name + ": " + exception.Message);
        }
    }

    /// <summary>
    /// A line is a GameController method's name, with its one argument after a space where it
    /// takes one, or an input field's tag and the text typed into it.
    /// </summary>
    private static void Click(Dictionary<string, GameObject> scene, string line)
    {
        string[] words = line.Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : string.Empty;

        if (scene.TryGetValue(words[0], out GameObject field) && field.GetComponent<InputField>() is InputField inputField)
        {
            inputField.text = argument;
            return;
        }

        if (cityButtonOfMethod.TryGetValue(words[0], out string buttonTag)
            && !scene[buttonTag].GetComponent<Button>().interactable)
        {
            Console.WriteLine("[button] " + buttonTag + " is disabled here");
            return;
        }

        MethodInfo method = typeof(GameController).GetMethod(words[0],
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

        if (method == null)
        {
            Console.WriteLine("[button] no button calls " + words[0]);
            return;
        }

        object[] arguments = null;
        ParameterInfo[] parameters = method.GetParameters();

        if (parameters.Length > 0 && parameters[0].ParameterType == typeof(Text))
        {
            // The name field hands its Text.
            Text nameField = new Text();
            nameField.text = argument;
            arguments = new object[] { nameField };
        }
        else if (parameters.Length > 0)
        {
            arguments = new object[] { argument };
        }

        method.Invoke(GameController.instance, BindingFlags.DoNotWrapExceptions, null, arguments, null);
    }

    // prints the open screens, and each text that changed since the last time
    private static void Show(Dictionary<string, GameObject> scene, Dictionary<string, string> shownTexts)
    {
        Console.WriteLine("== open: " + string.Join(", ", Scene.screenTags.Where(tag => scene[tag].activeInHierarchy)));

        foreach (KeyValuePair<string, GameObject> entry in scene)
        {
            string text = entry.Value.GetComponent<Text>()?.text ?? entry.Value.GetComponent<InputField>()?.text;

            if (text != null && (!shownTexts.TryGetValue(entry.Key, out string shown) || shown != text))
            {
                Console.WriteLine("   " + entry.Key + ": " + text);
                shownTexts[entry.Key] = text;
            }
        }
    }
}
