using System;

/// <summary>
/// A voice note of the phone memory: its button and the dialog clip it plays
/// </summary>
[Serializable]
public class NoteSound
{
    public PhoneMemoryButtonData buttonData;
    //Dialog System list and clip
    public int dialogueListIndex;
    public int dialogueIndex;
}
