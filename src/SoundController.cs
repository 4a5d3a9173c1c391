/*
 * Plays music and sound effects through three AudioSources added to its own GameObject and routed
 * to the mixer groups from the settings asset. All state is static, so Init must run once before
 * any static play call. A coroutine picks a random track whenever music falls silent, avoiding an
 * immediate repeat, and every left click plays a click sound.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public enum SoundType { PatternApply = 1, Rotate = 3 }

public class SoundController : MonoBehaviour
{
    public static class SFX { public const int Rotate = (int)SoundType.Rotate; }

    private static AudioSource musicSource;
    private static AudioSource sfxSource;
    private static AudioSource textTypingSource;
    private static SoundControllerSettings settings;
    private static int textTypingLack;
    private static AudioClip previousTrack;

    public void Init(SoundControllerSettings _settings)
    {
        settings = _settings;
        // The coroutine starts before musicSource exists; its first use of musicSource comes after
        // its 0.1 second wait.
        StartCoroutine(MusicLoop());
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.outputAudioMixerGroup = settings.musicGroup;
        sfxSource = gameObject.AddComponent<AudioSource>();
        sfxSource.outputAudioMixerGroup = settings.sfxGroup;
        textTypingSource = gameObject.AddComponent<AudioSource>();
        textTypingSource.outputAudioMixerGroup = settings.sfxGroup;
    }

    private void OnApplicationFocus(bool focus)
    {
        AudioListener.pause = !focus;
    }

    public static void PlaySfx(int index)
    {
        sfxSource.PlayOneShot(settings.sfx[index]);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ClickSfx();
        }
    }

    private static IEnumerator MusicLoop()
    {
        WaitForSeconds waitOneSecond = new WaitForSeconds(1);

        yield return new WaitForSeconds(0.1f);

        previousTrack = settings.music[UnityEngine.Random.Range(0, settings.music.Count)];
        musicSource.PlayOneShot(previousTrack);

        while (true)
        {
            if (!musicSource.isPlaying)
            {
                int indexNext = UnityEngine.Random.Range(0, settings.music.Count);
                // With three tracks where index 2 was last played and Random gives 2, the next
                // track is (2 + 1) % 3 = 0; with a single track it repeats.
                if (previousTrack == settings.music[indexNext])
                {
                    musicSource.PlayOneShot(settings.music[(indexNext + 1) % settings.music.Count]);
                    previousTrack = settings.music[(indexNext + 1) % settings.music.Count];
                }
                else
				{
					musicSource.PlayOneShot(settings.music[indexNext]);
					previousTrack = settings.music[indexNext];
				}					
            }

            // Polling once a second allows a gap of up to a second between tracks.
            yield return waitOneSecond;
        }
    }


    public static void PlayTextSound()
    {
        // Skips while a typing clip is still playing so fast text does not stack sounds.
        if (textTypingSource.isPlaying) return;
        PlayRandom(textTypingSource, settings.textTypeSfx);
    }
    public static void ClickSfx() {
        PlayRandom(sfxSource, settings.clickSfx);
    }

    public static void BuildSfx()
    {
        PlayRandom(sfxSource, settings.buildingSfx);
    }

    public static void EnergyCubeSfx()
    {
        PlayRandom(sfxSource, settings.energyCubeSfx);
    }
    public static void QuestSfx()
    {
        PlayRandom(sfxSource, settings.questGivingSfx);
    }

    public static void UpgradeSfx()
    {
        PlayRandom(sfxSource, settings.upgradeSfx);
    }


    /// <summary>
    /// Int Random.Range excludes its maximum, so any index can be chosen; every list passed here
    /// needs at least one clip.
    /// </summary>
    private static void PlayRandom(AudioSource audioSource, System.Collections.Generic.List<AudioClip> audioClips)
    {
        int count = audioClips.Count;
        int next = UnityEngine.Random.Range(0, count);
        audioSource.PlayOneShot(audioClips[next]);
    }
    public static void FadeMusic(bool IsFadeOff)
    {
        // true fades music volume to 0 over one second; false fades it back to 1.
        musicSource.DOFade(IsFadeOff == true ? 0 : 1, 1f);
    }

    public static void SetSFXMute(bool isMute)
    {
        if (isMute)
        {
            sfxSource.volume = 0;
            textTypingSource.volume = 0;
        }
        else
        {
            sfxSource.volume = 1;
            textTypingSource.volume = 1;
        }
    }
}
