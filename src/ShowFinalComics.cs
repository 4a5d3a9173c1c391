/// <summary>
/// Result that calls SecondComicsHardcodePanel.Instance.ShowComics when activated.
/// </summary>
public class ShowFinalComics : EventResult
{
    public override void Activate()
    {
        SecondComicsHardcodePanel.Instance.ShowComics();
    }
}
