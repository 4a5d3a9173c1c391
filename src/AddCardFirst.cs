/// <summary>
/// Result that passes its Card to CardManager.AddFirst when activated.
/// </summary>
public class AddCardFirst : EventResult
{
    public Card Card;

    public override void Activate()
    {
        CardManager.AddFirst(Card);
    }
}
