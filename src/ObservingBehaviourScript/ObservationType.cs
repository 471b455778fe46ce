/// <summary>
/// How an observed object must be looked at: with the flash light, through the phone camera, or either
/// </summary>
public enum ObservationType
{
    Player_Vision,
    Camera_Only,
    Both
}
