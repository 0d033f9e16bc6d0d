/*
 * Plays music clips picked by name from a list and glides the pitch toward a target using unscaled
 * time, so the glide keeps going while Time.timeScale is zero. The level overload turns a level
 * number into a two-digit clip name and a pitch. Both toggles set the volume from the saved music
 * setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {
    public static AudioManager Instance;

    public AudioSource musicSource;

    public List<AudioClip> musicClips;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMusic(string sourceName, float pitch = 1)
    {
        AudioClip tSource = musicClips.Find(c => c.name == sourceName);
        if (tSource != null)
        {
            // Playback restarts only when the clip name changes, so asking for the clip that is
            // already playing only retargets the pitch.
            if (musicSource.clip == null || tSource.name != musicSource.clip.name)
            {
                musicSource.clip = tSource;
                musicSource.Play();
            }
            // Pitch glides over 3 s from its current value; a glide still running stops first.
            StopAllCoroutines();
            StartCoroutine(iDoPitch(musicSource.pitch, pitch, 3f));
        }
    }

    public void PlayMusic(int? level = null)
    {
        if (level == null)
        {
            PlayMusic("PAUSE", 1);
            return;
        }

        // Levels come five to a pack. Level 12 gives pack 3 and sub-level 1, which plays clip "03"
        // at pitch 1.075. Level 57 gives pack 12, which wraps to "02" at pitch 1 + 0.25 + 0.075 =
        // 1.325.
        int pack = (level.Value - 1) / 5 + 1;
        int subl = (level.Value - 1) % 5;
        float step = 0.075f;
        float start = 0f;

        if (pack > 10)
        {
            pack -= 10;
            start = 0.25f;
        }

        PlayMusic(string.Format("{0:D2}", pack), 1 + start + step * subl);
    }

    IEnumerator iDoPitch(float from, float to, float seconds = 1f)
    {
        // The rate is per second. Frame-sized steps can overshoot, so the pitch is set to the
        // exact target once time runs out, or at once if seconds is zero or less.
        float step = (to - from) / seconds;

        while (seconds > 0)
        {
            musicSource.pitch += step * Time.unscaledDeltaTime;
            seconds -= Time.unscaledDeltaTime;
            yield return null;
        }

        musicSource.pitch = to;
    }

    public void MusicToggle()
    {
        musicSource.volume = Vars.isMusicOn.Value ? 1f : 0f;
    }

    public void SoundToggle()
    {
    }

    public void ToggleEnabled()
    {
        musicSource.volume = Vars.isMusicOn.Value ? 1f : 0f;
    }
}
