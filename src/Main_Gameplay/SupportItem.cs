/// <summary>
/// The items that help the player, each with its first-time dialogue
/// </summary>
public enum SupportItem
{
    Candle,
    Charm,
    Jade
}
