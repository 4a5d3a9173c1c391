/*
 * Asset holding the clip lists, mixer groups and two volume GameValues that SoundController reads
 * after Init. Each clip list a play method draws from needs at least one clip, and sfx is indexed
 * directly by PlaySfx, so its order matters to callers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "SoundControllerSettings", menuName = "Technotopia/Settings/SoundControllerSettings")]
public class SoundControllerSettings : ScriptableObject
{
    [SerializeField] public List<AudioClip> music;
    [SerializeField] public List<AudioClip> sfx;
    [SerializeField] public List<AudioClip> textTypeSfx;
    [SerializeField] public List<AudioClip> clickSfx;
    [SerializeField] public List<AudioClip> buildingSfx;
    [SerializeField] public List<AudioClip> questGivingSfx;
    [SerializeField] public List<AudioClip> upgradeSfx;
    [SerializeField] public List<AudioClip> energyCubeSfx;
    [SerializeField] public AudioMixerGroup musicGroup;
    [SerializeField] public AudioMixerGroup sfxGroup;
    [SerializeField] public GameValue sfxSoundLevel;
    [SerializeField] public GameValue musicSoundLevel;
}
