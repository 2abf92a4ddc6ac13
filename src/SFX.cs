using UnityEngine;

public class SFX : MonoBehaviour
{
    public enum SoundType
    {
        PACKOPEN,
        PACKANIMATION
    }

    public static SFX Instance;

    [SerializeField]
    private AudioSource source;

    // One clip a SoundType, in the enum's order.
    [SerializeField]
    private AudioClip[] clips;

    void Awake()
    {
        // The last SFX to wake replaces Instance.
        Instance = this;
    }

    public void PlaySound(SoundType type)
    {
        // A clips array shorter than the enum throws here.
        source.PlayOneShot(clips[(int)type]);
    }
}
