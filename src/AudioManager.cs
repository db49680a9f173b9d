/*
 * Plays named clips from the audioClips array, each through a new AudioSource that is kept in
 * activeAudio, and Update prunes stopped or destroyed sources from that list every frame. Awake
 * must run first: it sets the static instance and creates the container object, and Play returns
 * null while container is missing. Background music runs in one of three modes. Play with
 * BackgroundTrack swaps the track at once, FadeInBackground crossfades to a new looping track, and
 * FadeBackground fades the current one out and stops it. Update does nothing while mute is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] audioClips;
    public List<AudioSource> activeAudio;
    public AudioSource backgroundTrack;
    public AudioSource newBackgroundTrack;

    /// <summary>
    /// Set by FadeBackground and cleared by Update once backgroundTrack reaches zero volume.
    /// </summary>
    bool fadingBackground = false;

    public float backgroundTrackStartPitch = 1;
    public float backgroundTrackTargetPitch = 1;
    public float backgroundTrackTargetVolume = 1;


    GameObject container;

    public bool mute = false;

    public enum Playback
    {
        Overlap,
        Force,
        Ingore
    }
    public Playback setting;

    public int backgroundLevel = 0;



    
    /// <summary>
    /// Assigned in Awake, so the most recently awakened manager is the one other classes reach.
    /// </summary>
    public static AudioManager instance;

    private void Awake()
    {
        instance = this;

        activeAudio = new List<AudioSource>();

        container = new GameObject("Active Audio");
        // The container sits under a separate root object and holds every AudioSource that Play
        // creates.
        container.transform.parent = new GameObject("Audio Manager").transform;
    }

    void Update()
    {
        if (mute)
            return;

        // Only one mode runs per frame, in this order: fade out, crossfade, then glide toward the
        // target volume.
        if(fadingBackground)
        {
            if (backgroundTrack != null && backgroundTrack.volume > 0)
            {
                // Volume drops by 1 per second, so a track at volume 1 falls silent after about
                // one second.
                backgroundTrack.volume -= Time.deltaTime;

                if(newBackgroundTrack != null)
                {
                    newBackgroundTrack.volume -= Time.deltaTime;
                }

                if (backgroundTrack.volume <= 0)
                {
                    backgroundTrack.Stop();
                    SortActiveAudio();
                    fadingBackground = false;
                }
            }
        }
        else if(newBackgroundTrack != null)
        {
            // The old track loses 0.25 per second and the new one gains 0.5 per second. From
            // volume 1 the old track reaches 0.1 after 3.6 seconds.
            backgroundTrack.volume -= (Time.deltaTime * 0.25f);
            newBackgroundTrack.volume += (Time.deltaTime * 0.5f);

            if (backgroundTrack.volume <= 0.1f)
            {
                backgroundTrack.Stop();

                // Once promoted, the new track becomes the one that later frames steer with the
                // glide branch.
                backgroundTrack = newBackgroundTrack;
                newBackgroundTrack = null;
            }
        }
        else if(backgroundTrack != null)
        {
            // MoveTowards changes volume by at most 1 per second, e.g. from 0.4 to a target of 1
            // takes 0.6 seconds.
            backgroundTrack.volume = Mathf.MoveTowards(backgroundTrack.volume, backgroundTrackTargetVolume, Time.deltaTime);
        }

        SortActiveAudio();
    }

    public void StopAll()
    {
        for (int _i = 0; _i < activeAudio.Count; _i++)
        {
            if (activeAudio[_i] != null)
            {
                activeAudio[_i].Stop();
                Destroy(activeAudio[_i]);
            }
        }

        activeAudio = new List<AudioSource>();
    }

    public void PlayString(string Type)
    {
        Play(Type, 1, 1, false, false, false);
    }

    /// <summary>
    /// When muted without IgnoreMute, the clip still plays and is tracked, but at volume 0. Returns
    /// null if the clip is not found, the container is missing or the same clip has only just
    /// started.
    /// </summary>
    public AudioSource Play(string Type, float Volume = 1, float Pitch = 1, bool Loop = false, bool IgnoreMute = false, bool BackgroundTrack = false)
    {
        if (mute && !IgnoreMute)
        {
            Volume = 0;
        }

        AudioClip _audioClip = FindAudioClip(Type);
        if (_audioClip == null)
            return null;

        // A source with the same clip name that is playing with its time between 0 and 0.01
        // seconds drops this call, so repeated triggers in one moment play once.
        for (int _i = 0; _i < activeAudio.Count; _i++)
            if (activeAudio[_i] != null)
                if (activeAudio[_i].clip.name == Type)
                    if (activeAudio[_i].isPlaying)
                        if (activeAudio[_i].time > 0 && activeAudio[_i].time < 0.01f)
                            return null;

        if (container == null)
            return null;

        //Create object

        GameObject _g = new GameObject("Audio_" + Type);
        _g.transform.position = Vector2.zero;
        _g.transform.parent = container.transform;

        //Play the clip

        AudioSource _source = container.AddComponent<AudioSource>();
        _source.playOnAwake = false;
        _source.volume = Volume;
        _source.pitch = Pitch;
        _source.clip = _audioClip;
        _source.loop = Loop;
        _source.Play();


        // Any previous background track is stopped at once with no fade. The new source is still
        // listed in activeAudio.
        if(BackgroundTrack)
        {
            if (backgroundTrack)
            {
                backgroundTrack.Stop();
            }

            backgroundTrack = _source;
        }


        // _g is destroyed after clip.length seconds.
        Destroy(_g, _audioClip.length);

        //Add to listing

        activeAudio.Add(_source);

        //Return

        return _source;
    }

    public void SetAudioVolume(float Volume, bool ReturnToPrevious)
    {
        for (int _i = 0; _i < activeAudio.Count; _i++)
            if (activeAudio[_i] != null)
                activeAudio[_i].volume = Volume;
    }

    /// <summary>
    /// After RemoveAt the index steps back one, so the element shifted into that slot is still
    /// checked. Null entries are sources that have already been destroyed.
    /// </summary>
    private void SortActiveAudio()
    {
        for (int _i = 0; _i < activeAudio.Count; _i++)
        {
            if (activeAudio[_i] != null)
            {
                if (!activeAudio[_i].isPlaying)
                {
                    Destroy(activeAudio[_i]);
                    activeAudio.RemoveAt(_i);
                    _i -= 1;
                }
            }
            else
            {
                activeAudio.RemoveAt(_i);
                _i -= 1;
            }
        }
    }

    /// <summary>
    /// Returns the first tracked source whose clip name matches, whether or not it is playing.
    /// </summary>
    public AudioSource FindActiveAudio(string Type)
    {
        for (int _i = 0; _i < activeAudio.Count; _i++)
            if (activeAudio[_i].clip.name == Type)
                return activeAudio[_i];

        return null;
    }

    public AudioClip FindAudioClip(string Type)
    {
        for (int _i = 0; _i < audioClips.Length; _i++)
            if (audioClips[_i].name == Type) return audioClips[_i];

        Debug.LogWarning("Requested AudioClip: " + Type + " was not found!");
        return null;
    }

    public AudioClip FindAudioClip(string[] Types)
    {
        // The integer Random.Range excludes its upper bound, so three names give an index from 0
        // to 2.
        int _i = Random.Range(0, Types.Length);

        for (int _x = 0; _x < audioClips.Length; _x++)
            if (audioClips[_x].name == Types[_i]) return audioClips[_x];

        Debug.LogWarning("Requested AudioClip: " + Types[_i] + " was not found!");
        return null;
    }

    //Toggle

    public void ToggleMute(bool Toggle)
    {
        // The argument means sound on, so ToggleMute(true) unmutes. The global AudioListener
        // volume is also set to 1 or 0.
        mute = !Toggle;

        if (mute)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
    }

    public void FadeBackground()
    {
        fadingBackground = true;
    }

    /// <summary>
    /// Only one crossfade at a time: the call is ignored while a new track is pending or when Type
    /// matches the current background clip, which must exist. The new track loops from volume 0,
    /// and Update raises it.
    /// </summary>
    public void FadeInBackground(string Type)
    {
        if(newBackgroundTrack == null)
        {
            if (Type != backgroundTrack.clip.name)
                newBackgroundTrack = Play(Type, 0, 1, true);
        }
    }
}
