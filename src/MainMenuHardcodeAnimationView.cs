/*
 * Runs the start-screen sequence, begun from Start. On the first run (runIndex 0) it plays the
 * intro comic. It then types the localized boot lines, shows the OS icon, runs the opening dialog
 * and loads the next scene. DemoRoutine chains these steps with yield return, so each coroutine
 * finishes before the next begins. The dialog step polls isDialogActive, which the
 * OnCurrentDialogEnded listener clears. Text is typed with DOTween DOText tweens whose OnUpdate
 * callback requests a typing sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Audio;
using UnityEngine.Localization.Settings;

public class MainMenuHardcodeAnimationView : MonoBehaviour
{
    [SerializeField] List<Transform> maskFadeTransforms;
    [SerializeField] Image panelShade;
    [SerializeField] List<TextMeshProUGUI> mainMenuLoadingTexts;
    [SerializeField] Image OSIcon;
    [SerializeField] TextMeshProUGUI loadingText;
    [SerializeField] DialogPart startDialog;
    [SerializeField] FirstComicsHardcodePanel comics;
    [SerializeField] GameValue runIndex;

    [Header("Audio")]
    [SerializeField] AudioSource musicSource;
    [SerializeField] AudioSource textTypingSource;
    [SerializeField] AudioSource sfxAudioSource;
    [SerializeField] List<AudioClip> textTypingClips;
    [SerializeField] List<AudioClip> sfx;

    int audioLack;

    /// <summary>
    /// True from StartDialog until the dialog controller reports that its current dialog ended.
    /// </summary>
    bool isDialogActive;

    void Start()
    {
        StartDemoRoutine();
    }

    public void StartDemoRoutine()
    {
        StartCoroutine(DemoRoutine());
    }

    IEnumerator DemoRoutine()
    {
        if (runIndex.Get() == 0)
        {
            // Yielding the comic's enumerator runs it as a nested coroutine, so the boot text
            // waits until the comic finishes or is skipped with Escape.
            yield return comics.ComicsRoutine();
        }

        yield return new WaitForSeconds(1.2f);
        yield return InitTextsRoutine();
        yield return ShowOSIcon();
        isDialogActive = true;
        DialogController.Instance.StartDialog(startDialog);
        DialogController.Instance.OnCurrentDialogEnded.AddListener(() => { isDialogActive = false; });

        // Polled once a second, so the scene load can start up to a second after the dialog ends.
        while (isDialogActive)
        {
            yield return new WaitForSeconds(1);
        }

        yield return LoadGameScene();
    }

    IEnumerator InitTextsRoutine()
    {
        mainMenuLoadingTexts[0].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_0_0"), 0.6f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(1f);

        mainMenuLoadingTexts[0].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_0_1"), 0.4f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(0.8f);

        mainMenuLoadingTexts[1].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_1_0"), 0.6f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(1f);

        mainMenuLoadingTexts[1].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_1_1"), 0.4f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(0.8f);

        mainMenuLoadingTexts[2].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_2_0"), 0.6f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(1f);

        mainMenuLoadingTexts[2].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_2_1"), 0.4f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(0.8f);

        mainMenuLoadingTexts[3].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_3_0"), 0.6f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(1f);

        mainMenuLoadingTexts[3].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_3_1"), 0.4f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(0.8f);

        mainMenuLoadingTexts[4].DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Strings", "StartScreen_InitText_4_0"), 0.6f).OnUpdate(PlayTextSound);

        yield return new WaitForSeconds(2);

        // All lines fade out together over one second, matched by the wait below.
        foreach (TextMeshProUGUI text in mainMenuLoadingTexts)
        {
            text.DOFade(0, 1f);
        }

        yield return new WaitForSeconds(1);
    }

    IEnumerator ShowOSIcon()
    {
        // The fade-in takes 1 s of the 4 s wait, so the icon stays fully visible for about 3 s
        // before its 1 s fade-out.
        OSIcon.DOFade(1, 1);

        yield return new WaitForSeconds(4);

        OSIcon.DOFade(0, 1);

        yield return new WaitForSeconds(1);
    }

    IEnumerator LoadGameScene()
    {
        // The load starts before the animation. The loop pulses icon and text between 0.6 and full
        // opacity in 2.5 s cycles and checks isDone only between cycles, so the routine can end up
        // to 2.5 s after the load finishes.
        AsyncOperation asyncLoad = ProgressManager.LoadNextSceneAsync();

        OSIcon.DOFade(1, 1);
        loadingText.DOFade(1, 1);

        yield return new WaitForSeconds(1);

        while (!asyncLoad.isDone)
        {
            OSIcon.DOFade(0.6f, 0.5f);
            loadingText.DOFade(0.6f, 0.5f);
            yield return new WaitForSeconds(0.5f);
            OSIcon.DOFade(1, 0.5f);
            loadingText.DOFade(1, 0.5f);
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Lerps the mask toward scale 30 by a factor of deltaTime / 1.6 each frame. The lerp only
    /// approaches 30, so the loop stops at 29. The content gets the inverse scale so it keeps its
    /// on-screen size inside the growing mask; for example, at mask scale 10 the content is 0.1.
    /// </summary>
    IEnumerator CircleAnimationRoutine(Transform mask, Transform content)
    {
        mask.gameObject.SetActive(true);
        content.gameObject.SetActive(true);
        while (mask.localScale.x < 29)
        {
            mask.localScale = Vector3.Lerp(mask.localScale, new Vector3(30, 30, 30), Time.deltaTime / 1.6f);
            float lineScale = mask.localScale.x;
            content.localScale = new Vector3(1f / lineScale, 1f / lineScale, 1f / lineScale);
            yield return null;
        }
    }

    /// <summary>
    /// Called by each typing tween on every update, so a sound is requested once per frame while
    /// text types.
    /// </summary>
    void PlayTextSound()
    {
        SoundController.PlayTextSound();
    }
}
