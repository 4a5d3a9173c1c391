/// <summary>
/// Result that passes its Card to CardManager.Add when activated.
/// </summary>
public class AddCard : EventResult
{
    public Card Card;

    public override void Activate()
    {
        CardManager.Add(Card);
    }
}
