/// <summary>
/// Result that calls EndGamePanel.Instance.TutorShow when activated.
/// </summary>
public class EndGame : EventResult
{
    public override void Activate()
    {
        EndGamePanel.Instance.TutorShow();
    }
}
