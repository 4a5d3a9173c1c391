/// <summary>
/// Result that asks TextGameEventController to play a random text event.
/// </summary>
public class PlayRandomTextEvent : EventResult
{
    public override void Activate()
    {
        TextGameEventController.Instance.PlayRandomEvent();
    }
}
