/// <summary>
/// Result that passes its Card to CardManager.AddRandom when activated.
/// </summary>
public class AddCardRandom : EventResult
{
    public Card Card;

    public override void Activate()
    {
        CardManager.AddRandom(Card);
    }
}
