/// <summary>
/// Result that calls UIDeckPanel.Instance.ShowPanel(true) when activated.
/// </summary>
public class OpenDeleteCardPannel : EventResult
{
    public override void Activate()
    {
        UIDeckPanel.Instance.ShowPanel(true);
    }
}
