using DarkTonic.MasterAudio;
using UnityEngine.Events;

[System.Serializable]
public class SoundPlay
{
    public UnityEvent OnStart;
    /// <summary>
    /// The attribute marks the string as a MasterAudio sound group name.
    /// </summary>
    [MasterAudio.SoundGroup]
    public string laserSound;
}
