using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Engine
{
    class Recorder : MonoBehaviour
    {
        public List<string> calls = new List<string>();
        void Awake() => calls.Add("Awake");
        void OnEnable() => calls.Add("OnEnable");
        void Start() => calls.Add("Start");
        void Update() { if (!calls.Contains("Update")) calls.Add("Update"); }
        void LateUpdate() { if (!calls.Contains("LateUpdate")) calls.Add("LateUpdate"); }
        void OnDisable() => calls.Add("OnDisable");
        void OnDestroy() => calls.Add("OnDestroy");

        public IEnumerator Waits()
        {
            calls.Add("begin " + Time.frameCount);
            yield return null;
            calls.Add("null " + Time.frameCount);
            yield return new WaitForSeconds(0.5f);
            calls.Add("seconds " + Time.frameCount);
            yield return Nested();
            calls.Add("nested " + Time.frameCount);
            int until = Time.frameCount + 3;
            yield return new WaitUntil(() => Time.frameCount >= until);
            calls.Add("until " + Time.frameCount);
        }

        IEnumerator Nested()
        {
            yield return null;
            yield return null;
        }
    }

    [Fact]
    public void LifeCycleRunsInUnitysOrder()
    {
        if (Isolated.Fork(this)) return;
        Recorder recorder = null;
        Player.Build(() =>
        {
            recorder = SceneBuilding.Make("Recorder", null, typeof(Recorder)).GetComponent<Recorder>();
            Assert.Empty(recorder.calls);
        });
        Player.Frame();
        recorder.gameObject.SetActive(false);
        recorder.gameObject.SetActive(true);
        Object.Destroy(recorder.gameObject);
        Assert.True(recorder);
        Player.Frame();

        Assert.False(recorder);
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnEnable", "OnDisable", "OnDestroy" }, recorder.calls);
    }

    [Fact]
    public void CoroutinesResumeAfterTheirWaits()
    {
        if (Isolated.Fork(this)) return;
        var recorder = SceneBuilding.Make("Waiter", null, typeof(Recorder)).GetComponent<Recorder>();
        int start = Time.frameCount;
        recorder.StartCoroutine(recorder.Waits());
        Player.Wait(2);
        Object.DestroyImmediate(recorder.gameObject);

        var resumed = recorder.calls.FindAll(c => c.Contains(" "));
        Assert.Equal(new[] { "begin " + start, "null " + (start + 1), "seconds " + (start + 31), "nested " + (start + 33), "until " + (start + 36) }, resumed);
    }

    [Fact]
    public void InstantiateClonesTheTreeAndPointsItsReferencesAtTheClones()
    {
        if (Isolated.Fork(this)) return;
        var original = SceneBuilding.Make("Flying", null, typeof(FlyingObject)).GetComponent<FlyingObject>().Views();
        var outside = SceneBuilding.Make("Outside", null, typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        original.backImage = outside;
        original.text.text = "5";

        var clone = Object.Instantiate(original, original.transform.parent);

        Assert.Equal("Flying(Clone)", clone.name);
        Assert.NotSame(original.image, clone.image);
        Assert.Same(clone.transform, clone.image.transform.parent);
        Assert.Equal("5", clone.text.text);
        Assert.Same(outside, clone.backImage);
        Object.DestroyImmediate(original.gameObject);
        Object.DestroyImmediate(clone.gameObject);
        Object.DestroyImmediate(outside.gameObject);
    }
}
