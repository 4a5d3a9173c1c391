/*
 * Checks that EventSystem.ThrowTrigger runs the PayWorkers event only for the EndOfTurn key and
 * only while Workers is above zero, so Money rises from 0 to 5. The assembly attribute turns off
 * parallel runs for every test class, because tests share statics, environment variables and
 * files.
 */
using System.IO;
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Rules
{
    public Rules()
    {
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
    }

    [Fact]
    public void ThrowTriggerRunsAnEventOnlyWhenItsContextHolds()
    {
        if (Isolated.Fork(this)) return;
        var money = Resources.Load<GameValue>("GameValues/Money");
        var workers = Resources.Load<GameValue>("GameValues/Workers");
        Resources.Load<GameEvent>("GameEvents/PayWorkers").Activate();
        money.Set(0);

        workers.Set(0);
        EventSystem.ThrowTrigger(ContextKey.Get("EndOfTurn"));
        Assert.Equal(0, money.Get());

        workers.Set(1);
        EventSystem.ThrowTrigger(ContextKey.Get("GameStart"));
        Assert.Equal(0, money.Get());
        EventSystem.ThrowTrigger(ContextKey.Get("EndOfTurn"));
        Assert.Equal(5, money.Get());
    }
}
