/*
 * Shared enums and interfaces used across the game; they hold no behaviour, and implementers
 * supply all logic, such as SaveLoader providers that get OnLoaded after loading and listeners
 * that receive GameValue updates.
 */
using System.Collections.Generic;

public enum ETileState
{
    Empty,
    Obstacle
}

public enum ETileVisibility
{
    Hidden,
    Revealed
}

public enum DayPhases
{
    Day,
    Evening
}

public enum ECardinal
{
    East,
    North,
    West,
    South,
}

internal interface IEvent
{
    void Activate();
}

internal interface IRaycastable
{
    void Hide();
    void Show();
}

public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next
}

public interface ISaveLoaded
{
    IEnumerable<SaveLoader> GetSaveLoaders();
    void OnLoaded();
}

public interface IGameValueListener
{
    void Call(GameValue gameValue);
}

public interface ISimpleCollection<T>
{
    IEnumerable<T> Get();
    void Set(IEnumerable<T> collection);
}

public interface IGameEvent
{
    void Activate();
    Context GetContext();
    void Invoke();
}
