/*
 * Tests story rules that need no scene. Each test returns at once when Isolated.Fork(this) is
 * true, so its body runs only in the isolated run, where the constructor has pointed Resources at
 * the folder beside the test binaries. The first test draws a solution's resolve variant before
 * and after raising a status, then checks what the chosen variant adds to the end-of-turn trigger.
 * The second test applies card results to the base pool and checks that a restore returns to the
 * state saved as default.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules under a run's story that need no scene: resolve variants and the card results.</summary>
public class StoryRules
{
    public StoryRules()
    {
        if (!Isolated.Inside) return;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    static GameValue Value(string name) => Resources.Load<GameValue>("GameValues/" + name);

    [Fact]
    public void ResolveVariantsAreDrawnByTheirFormulasOverTheStatuses()
    {
        if (Isolated.Fork(this)) return;
        var wait = Resources.Load<TextGameEvent>("TextGameEvents/Blackout").TextGameEventSolutions[1];
        // Seeding the random state makes the twenty draws below repeatable.
        UnityEngine.Random.InitState(1);
        Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal("Resolve_BlackoutWaited", wait.GetResolveVariant().ResolveTextKey)); // Crime * 2 is 0
        // A Crime of 1000 is enough for the looting variant to be drawn.
        Value("LevelValues/Statuses/Crime").Set(1000);
        var looting = wait.GetResolveVariant();
        Assert.Equal("Resolve_BlackoutLooting", looting.ResolveTextKey);
        looting.OnVariantSelected.Activate(); // adds an event not registered before
        Value("Bus").Set(10);
        // The trigger lowers Bus from 10 to 9 and raises Crime from 1000 to 1001, which shows the
        // activated variant's event now runs at end of turn.
        EventSystem.ThrowTrigger(Resources.Load<ContextKey>("ContextKeys/endOfTurn"));
        Assert.Equal(9, Value("Bus").Get());
        Assert.Equal(1001, Value("LevelValues/Statuses/Crime").Get());
    }

    [Fact]
    public void CardResultsChangeThePoolAndRestoreBringsBackTheSavedState()
    {
        if (Isolated.Fork(this)) return;
        Card Card(string name) => Resources.Load<Card>("Cards/" + name);
        var pool = CardManager.GetBasePool();
        new AddCard { Card = Card("House") }.Activate();
        // The pool, with House in its release, becomes the default that RestoreCardManager returns
        // to.
        CardManager.SetCurrentStateAsDefault();
        new AddCardFirst { Card = Card("Tax") }.Activate();
        new AddCardRandom { Card = Card("Grant") }.Activate();
        Assert.Equal(new[] { "Tax", "Grant" }, pool.GetDeck().Select(c => c.name));
        new RemoveCard { Card = Card("Tax") }.Activate();
        Assert.Equal(new[] { "Grant" }, pool.GetDeck().Select(c => c.name));
        new AddCard { Card = Card("Office") }.Activate();
        Assert.Equal(new[] { "House", "Office" }, pool.GetRelease().Select(c => c.name));
        // With baseRestore set, the release drops Office, which was added after the default was
        // saved, and keeps only House.
        new RestoreCardManager().Set("baseRestore", true).Activate();
        Assert.Equal(new[] { "House" }, pool.GetRelease().Select(c => c.name));
    }
}
