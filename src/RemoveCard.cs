/// <summary>
/// Result that passes its Card to CardManager.RemoveCard when activated.
/// </summary>
public class RemoveCard : EventResult
{
    public Card Card;

    public override void Activate()
    {
        CardManager.RemoveCard(Card);
    }
}
