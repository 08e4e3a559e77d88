/*
 * Checks the shared helper code away from the game flow. This covers prefs saved as XML and JSON,
 * the Transform extension methods, the isBetween range check, delayed calls in scaled time, the
 * find-or-create singleton, an image raycast filter that reads sprite alpha, a lazily filled
 * thread-safe store, and the examples scene. Tests that build objects call Engine.Load before
 * creating them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BigGustave;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A public int and a string list, so both serializers must round-trip a collection and a non-ASCII
/// string.
/// </summary>
public class Sample
{
    public int Number;
    public List<string> Names;
}

public class LibraryTests : GameTest
{
    [Fact]
    public void PrefsRoundTripAsXmlAndJson()
    {
        var sample = new Sample { Number = 7, Names = new List<string> { "a", "Straße" } };
        Prefs.Save("xml", sample);
        Prefs.SaveJson("json", sample);
        // The XML form is stored as a string that begins with the XML declaration. Loading a key
        // that was never saved gives null instead of throwing.
        Assert.StartsWith("<?xml", PlayerPrefs.GetString("xml"));
        foreach (Sample back in new[] { Prefs.Load<Sample>("xml"), Prefs.LoadJson<Sample>("json") })
        {
            Assert.Equal(7, back.Number);
            Assert.Equal(new[] { "a", "Straße" }, back.Names);
        }
        Assert.Null(Prefs.Load<Sample>("missing"));
    }

    [Fact]
    public void TransformExtensionListsResetsAndClearsChildren()
    {
        Engine.Load();
        Transform parent = new GameObject("parent").transform;
        Transform[] children = { new GameObject("a").transform, new GameObject("b").transform };
        foreach (Transform c in children) c.SetParent(parent);
        Assert.Equal(children, parent.GetallChilds());

        children[0].localPosition = new Vector3(1, 2, 3);
        children[0].localScale = new Vector3(2, 2, 2);
        children[0].localEulerAngles = new Vector3(0, 0, 90);
        // Each reset sets its own local value back to identity: position zero, scale one, rotation
        // zero.
        children[0].ResetPosition();
        children[0].ResetScale();
        children[0].ResetRotation();
        Assert.Equal(Vector3.zero, children[0].localPosition);
        Assert.Equal(Vector3.one, children[0].localScale);
        Assert.Equal(Vector3.zero, children[0].localEulerAngles);

        // ClearallChilds leaves the children attached until a frame runs. After that frame the
        // parent is empty and the old references compare equal to null, as destroyed Unity objects
        // do.
        parent.ClearallChilds();
        Assert.Equal(2, parent.childCount);
        Engine.Frame();
        Assert.Equal(0, parent.childCount);
        Assert.True(children[1] == null);
    }

    [Fact]
    public void IsBetweenTakesTheLowerBoundOnlyAndEitherOrder()
    {
        // The lower bound is included and the upper one excluded. Bounds given high-first still
        // work, so 7 lies in [5, 10) either way.
        Assert.True(5.isBetween(5, 10));
        Assert.False(10.isBetween(5, 10));
        Assert.True(7.isBetween(10, 5));
    }

    [Fact]
    public void DispatcherRunsAfterTheDelayInScaledTime()
    {
        Engine.Load();
        var mono = new GameObject("mono").AddComponent<InlineExample>();
        int ran = 0;
        // Both forms schedule a call 0.5 s ahead, and a VTMono object appears in the scene to run
        // them. Frames at timeScale 0 add no delay time, so after 0.4 s plus a frozen second
        // nothing has run. The last 0.2 s runs both calls, giving 1 + 10 = 11.
        mono.InvokeExtended(() => ran++, 0.5f);
        Dispatcher.InvokeExtended(() => ran += 10, 0.5f);
        Assert.NotNull(Engine.Find("VTMono").SingleOrDefault());
        Engine.Run(0.4f);
        Time.timeScale = 0;
        Engine.Run(1);
        Assert.Equal(0, ran);
        Time.timeScale = 1;
        Engine.Run(0.2f);
        Assert.Equal(11, ran);
    }

    [Fact]
    public void SingletonFindsItsObjectOrMakesOne()
    {
        Engine.Load();
        // With none in the scene, Instance makes an object named VTMono and returns that same
        // component again. A component placed beforehand is found instead, and after it is
        // destroyed Instance still returns a non-null one.
        VTMono made = VTMono.Instance;
        Assert.Equal("VTMono", made.gameObject.name);
        Assert.Same(made, VTMono.Instance);

        Engine.Clear();
        Engine.Load();
        var placed = new GameObject("placed").AddComponent<VTMono>();
        Assert.Same(placed, VTMono.Instance);

        UnityEngine.Object.Destroy(placed.gameObject);
        Engine.Frame();
        Assert.NotNull(VTMono.Instance);
    }

    [Fact]
    public void AlphaFilterLetsClicksThroughOnlyOnOpaquePixels()
    {
        // A sheet of clear and opaque pixels by turns; the sprite is its right half.
        var png = PngBuilder.Create(4, 1, true);
        // x % 2 * 255 gives alphas 0, 255, 0, 255, so the sprite's rect from x 2 holds one clear
        // pixel and then one opaque pixel.
        for (int x = 0; x < 4; x++)
            png.SetPixel(new Pixel(255, 255, 255, (byte)(x % 2 * 255), false), x, 0);
        var stream = new MemoryStream();
        png.Save(stream);
        Texture2D texture = Texture2D.Decode(stream.ToArray());

        Engine.Load();
        var go = new GameObject("button");
        var rect = go.AddComponent<RectTransform>();
        // The rect is placed at screen (100, 100) and is 200 wide. The test point at x 50 falls on
        // the sprite's clear pixel and is rejected, and the point at x 150 falls on the opaque one
        // and is accepted.
        rect.position = new Vector3(100, 100, 0);
        rect.sizeDelta = new Vector2(200, 200);
        go.AddComponent<Image>().sprite = Sprite.Create(texture, new Rect(2, 0, 2, 1), Vector2.zero);
        var filter = go.AddComponent<ImageAlphaRaycastFilter>();

        Assert.False(filter.IsRaycastLocationValid(new Vector2(50, 100), null));
        Assert.True(filter.IsRaycastLocationValid(new Vector2(150, 100), null));
    }

    [Fact]
    public void ThreadSafeStoreMakesOneValueAKeyOnce()
    {
        int calls = 0;
        // The factory counts its calls. A repeated key returns the first value and a new key makes
        // one more, so two keys mean exactly two calls. A null factory throws at construction.
        var store = new ThreadSafeStore<string, object>(key => { calls++; return new object(); });
        object a = store.Get("a");
        Assert.Same(a, store.Get("a"));
        Assert.NotSame(a, store.Get("b"));
        Assert.Equal(2, calls);
        Assert.Throws<ArgumentNullException>(() => new ThreadSafeStore<string, object>(null));
    }

    [Fact]
    public void ExamplesSceneLogsAndTweensTheCustomRange()
    {
        // On its first frame the examples scene prints exactly three lines and shows 0 and 10. The
        // tween is unfinished after 2 s and ends at 20 and 100 by 4 s.
        Scenes.Examples();
        Engine.Frame();
        Text text = Engine.Find("CustomRange")[0].GetComponent<Text>();
        Assert.Equal("0\n10", text.text);
        Assert.Equal(new[] { "Inline", "Inline using Delegate", "100" }, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
        Engine.Run(2);
        Assert.NotEqual("20\n100", text.text);
        Engine.Run(2);
        Assert.Equal("20\n100", text.text);
    }
}
