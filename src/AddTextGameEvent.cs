/// <summary>
/// Result that hands its TextGameEvent to TextGameEventController.AddTextGameEvent when activated.
/// </summary>
public class AddTextGameEvent : EventResult
{
    public TextGameEvent textGameEvent;
    public override void Activate()
    {
        TextGameEventController.Instance.AddTextGameEvent(textGameEvent);
    }
}
