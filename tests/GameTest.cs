using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tests share the controller's instance, the scene and the console, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a new scene that the start's own code builds, with the console read back for
/// the sounds, adverts and addresses that the stand-ins print. Random events are off unless a test
/// sets their chance.
/// </summary>
public abstract class GameTest : IDisposable {

    protected readonly Dictionary<string, GameObject> scene;
    protected readonly GameController game;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        GameController.instance = null;
        scene = Scene.Build();
        game = GameController.instance;

        foreach (string chance in new[] { "chanceOfDrugBust", "chanceOfAddictCraze", "chanceOfExpressMarket",
            "chanceOfOfficerHardass", "chanceOfMugging", "chanceOfFindingStash", "chanceOfGunOffer" })
        {
            Set(chance, 0f);
        }
    }

    public void Dispose()
    {
        foreach (GameObject gameObject in scene.Values)
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        GameController.instance = null;
        Console.SetOut(console);
    }

    // the name field's click, then the start button's
    protected void StartGame(string name)
    {
        Text nameField = new Text();
        nameField.text = name;
        game.UpdatePlayerNameString(nameField);
        game.CloseAllScreens();
        game.OpenMainScreen();
    }

    protected void Frame(float seconds)
    {
        Scene.RunFrame(scene, seconds);
    }

    protected void Set(string field, object value)
    {
        typeof(GameController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .SetValue(game, value);
    }

    protected string Text(string tag)
    {
        return scene[tag].GetComponent<Text>().text;
    }

    // the number that ends a text, as in "CASH: 2000" or "WEED: £400"
    protected int Number(string tag)
    {
        return int.Parse(Regex.Match(Text(tag), "-?[0-9]+$").Value);
    }

    protected void Type(string tag, string text)
    {
        scene[tag].GetComponent<InputField>().text = text;
    }

    protected string[] OpenScreens()
    {
        return Scene.screenTags.Where(tag => scene[tag].activeInHierarchy).ToArray();
    }

    protected string[] TagsEndingWith(string end)
    {
        return scene.Keys.Where(tag => tag.EndsWith(end)).ToArray();
    }

    // what the stand-ins printed since the last call
    protected string[] TakeOutput()
    {
        string[] lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        output.GetStringBuilder().Clear();
        return lines;
    }

    protected string LastSound()
    {
        return TakeOutput().Last(line => line.StartsWith("[sound]"));
    }
}
