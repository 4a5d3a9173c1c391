using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.SceneBuilding;

/// <summary>Achievements (J22), sound (J23), links and extras (J24). Sound and the extras belong to
/// no scene here yet, so they are made as their scenes would make them and run frame by frame.</summary>
public class Extras
{
    public Extras()
    {
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    [Fact]
    public void TheBootSceneKeepsTheAchievementsWhileSteamRefusesTheLicence()
    {
        if (Isolated.Fork(this)) return;
        using var game = new GameRun();
        var screen = game.Run("wait 1", "screen", "quit");
        Assert.Contains("StartProject", screen);
        Assert.Contains("\nAchievements", screen);
        Assert.Contains("SteamAPI_Init() failed", game.Log);
        Assert.DoesNotContain("Exception", game.Log);
    }

    [Fact]
    public void MusicPlaysTrackAfterTrackNeverTheSameTwiceInARow()
    {
        if (Isolated.Fork(this)) return;
        var settings = Resources.Load<SoundControllerSettings>("Settings/SoundControllerSettings");
        for (int i = 0; i < settings.music.Count; i++) settings.music[i].Set("seconds", i + 1.5f); // a track is known by its length
        var sound = Make("T", null, typeof(SoundController));
        sound.GetComponent<SoundController>().Init(settings);
        var music = sound.GetComponent<AudioSource>();
        var played = new List<int>();
        for (float started = -1; played.Count < 30; Player.Frame())
        {
            if (music.isPlaying && started < 0) started = Time.unscaledTime;
            else if (!music.isPlaying && started >= 0) { played.Add((int)(Time.unscaledTime - started)); started = -1; }
        }
        UnityEngine.Object.DestroyImmediate(sound);
        Assert.All(played.Zip(played.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
        Assert.Equal(new[] { 1, 2, 3 }, played.Distinct().OrderBy(t => t));
    }

    [Fact]
    public void LinksCheatsAndTheFpsCounterDoWhatTheirCodeSays()
    {
        if (Isolated.Fork(this)) return;
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        GameObject disclaimer = null;
        try
        {
            var links = Make("Links", null, typeof(UrlController)).GetComponent<UrlController>();
            links.OpenUrl("https://example.org/news");
            links.OpenUrlStem("https://example.org/wiki");
            Player.Build(() =>
            {
                disclaimer = Make("Disclaimer", null, typeof(DisclaimeryView), typeof(Disclaimer));
                disclaimer.GetComponent<DisclaimeryView>().Views();
                disclaimer.GetComponent<Disclaimer>().Views();
            });
            disclaimer.transform.Find("_urlSurvey").GetComponent<TextMeshProUGUI>().text = "https://example.org/survey";
            Player.Click(disclaimer.transform.Find("_surveyButton").gameObject);
            Player.Click(disclaimer.transform.Find("_addWhiteListButton").gameObject);
            UnityEngine.Object.DestroyImmediate(links.gameObject);
        }
        finally { Console.SetOut(console); }
        Assert.Equal("open url: https://example.org/news\nopen url: https://example.org/wiki\nopen url: https://example.org/survey\n",
            printed.ToString().Replace("\r", ""));

        var values = Enumerable.Range(0, 5).Select(_ => ScriptableObject.CreateInstance<GameValue>()).ToArray();
        var card = ScriptableObject.CreateInstance<ActionCard>();
        var addOne = new AddValue();
        addOne.SetValues(values[4], 1);
        card.OnCardActivated.AddEventResult(addOne);
        CardManager.Reset();
        GameObject cheats = null, prefabs = null;
        Player.Build(() =>
        {
            cheats = Make("Cheats", null, typeof(LevelCheats), typeof(CheatMenuBuilding), typeof(FPSCouter));
            cheats.GetComponent<LevelCheats>().Set("gameValues", values).Set("VCards", new Card[] { card }).Views();
            cheats.GetComponent<FPSCouter>().Views();
            prefabs = Make("Prefabs");
            prefabs.SetActive(false);
            var cardUI = Make("CheatCard", prefabs.transform, typeof(Button), typeof(CardUIForCheat)).GetComponent<CardUIForCheat>().Views();
            cardUI.Set("bubble", Make("bubble", cardUI.transform, typeof(RectTransform), typeof(Bubble)).GetComponent<Bubble>().Views());
            cheats.GetComponent<CheatMenuBuilding>().Set("_cardPrefab", cardUI).Views().Cards.Add(card);
        });
        Player.Wait(0.2f);
        Assert.InRange(float.Parse(cheats.transform.Find("_fpsCounterText").GetComponent<TextMeshProUGUI>().text), 59.9f, 60.1f);

        Input.Press(KeyCode.Alpha1);
        Input.Press(KeyCode.Alpha5);
        Player.Frame();
        Input.Press(KeyCode.LeftShift);
        Input.Press(KeyCode.Alpha2);
        Input.Press(KeyCode.V);
        Player.Frame();
        Assert.Equal(new float[] { 100, -100, 0, 0, 1 }, values.Select(v => v.Get()));
        Assert.Same(card, CardManager.GetNext());

        var shown = cheats.transform.Find("_cardHolder").GetChild(0);
        Assert.Same(card, shown.GetComponent<CardUIForCheat>().Card);
        Player.Click(shown.gameObject);
        Assert.Equal(2, values[4].Get());
        Assert.Same(card, shown.GetComponent<CardUIForCheat>().Card);
        UnityEngine.Object.DestroyImmediate(cheats);
        UnityEngine.Object.DestroyImmediate(prefabs);
        UnityEngine.Object.DestroyImmediate(disclaimer);
        CardManager.Reset();
    }
}
