/// <summary>
/// Serializable so Saver can persist it. Every field is a bool, which is what lets Copy produce an
/// independent snapshot.
/// </summary>
[System.Serializable]
public class HintData
{
    public bool awakeningDialoguePlayed;
    //Spirit
    public bool activated_Awakening = false;
    public bool activated_Awakening_2 = false;
    public bool activated_Awakening_3 = false;
    public bool activated_Awakening_4 = false;
    public bool activated_Peeking = false;
    public bool activated_Follwing = false;
    public bool activated_Taunting = false;
    public bool activated_Wandering = false;
    public bool activated_Chasing = false;
    public bool activated_Demon = false;
    /// <summary>
    /// Declared without an initializer, but a bool field still defaults to false.
    /// </summary>
    public bool activated_DemonSpawn;//for serious, hint only trigger 1 time
    public bool activated_Engaging = false;
    public bool activated_EngagingDistanceCheck = false;//for serious, if player engages spirit in serious mode, disable spirit's player distance check


    //Gameplay
    public bool activated_HNSHideDialogue = false;
    public bool activated_flashLightMode = false;
    public bool activated_galleryMode = false;
    public bool activated_listeningMode = false;
    public bool activated_cameraMode = false;
    public bool activated_reachDoll = false;
    public bool activated_pickDollFirstTime = false;
    public bool activated_placeDollFirstTime = false;
    public bool activated_ScrollZoom = false;//used to check if level demands zooming
    public bool activated_HintToLookForDoll = false;//used for hide and seek, after player zoomed camera, guide player to look for doll

    public bool activated_candle = false;
    public bool activated_charm = false;
    public bool activated_jade = false;
    public bool activated_candle_heal = false;
    public bool activated_nearTeleport = false;

    /// <summary>
    /// MemberwiseClone is shallow. This is enough only while every field is a value type; a
    /// reference field would be shared between the live data and the saved snapshot.
    /// </summary>
    public HintData Copy()
    {
        return (HintData)MemberwiseClone();
    }
}
