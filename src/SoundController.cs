/*
 * Central audio hub, reached through the static Instance assigned in Awake. Each Play method fires
 * its own clip on the shared SFX source with PlayOneShot, so overlapping effects mix instead of
 * cutting each other off.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{

    public static SoundController Instance;

    public AudioSource as_SFX;
    public AudioSource as_BG;
    public AudioSource as_Car;

    //SFX Clips
    public AudioClip Clip_Click;

    public AudioClip Clip_Coincollect;

    public AudioClip Clip_LevelComplete;
    public AudioClip Clip_LevelFail;

    public AudioClip Clip_carHit;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    //call in every button click
    public void PlayButtonClick()
    {
        // PlayOneShot leaves the source's assigned clip unchanged, so rapid clicks layer on top of
        // each other.
        as_SFX.PlayOneShot(Clip_Click);
    }

    public void PlayCoinCollect()
    {
        as_SFX.PlayOneShot(Clip_Coincollect);
    }

    public void PlayLevelComplete()
    {
        as_SFX.PlayOneShot(Clip_LevelComplete);
    }

    public void PlayLevelFailed()
    {
        as_SFX.PlayOneShot(Clip_LevelFail);
    }

    public void PlayCarHit()
    {
        as_SFX.PlayOneShot(Clip_carHit);
    }
}
