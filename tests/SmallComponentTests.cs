/*
 * Checks scene and helper components. It covers ending the flying-post and achievement clips, the
 * FPS label and background scale, submit on newline, the eight-way outline, TextMeshPro benchmark
 * spawns and room thumbnails written on Escape.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallComponentTests : GameTest
{
    [Fact]
    public void SceneComponentsEndTheirClipsShowFpsAndScaleTheBackground()
    {
        CCanvas c = CCanvas.instance;
        c.GetGeneratorById(101).btnBuyPost.OnPointerClick(null);
        Host.Run(0.1f);
        CGenerator g = c.GetGeneratorById(101);
        // The extra 100 pays for the post bought on the next line.
        Data.GetChapter(1).Money += 100;
        g.BuyPostClicked();
        Assert.True(g.buyPostFlying.activeSelf);
        c.AddAchievementNotify(new UnlockInfo.Item(1, 101, 10, 2, 1));
        Host.Run(0.5f);
        Assert.True(c.achievementNotify.gameObject.activeSelf);
        // After 1.5 s the flying post has ended while the achievement still shows, and it is gone
        // by 2.5 s.
        Host.Run(1f);
        Assert.False(g.buyPostFlying.activeSelf);
        Host.Run(1f);
        Assert.False(c.achievementNotify.gameObject.activeSelf);
        Assert.Equal("Build 1.0 - fps = 30", Object.FindObjectOfType<CTestFPS>().GetComponent<Text>().text);
        // Compares the background's x scale to four decimal places.
        Assert.Equal(750f / 1334 / 0.5622189f, Object.FindObjectOfType<CCamera>().grayBG.transform.localScale.x, 4);
    }

    [Fact]
    public void AddedComponentsSubmitOutlineAndSpawnText()
    {
        string submitted = null;
        var field = new GameObject("Input").AddComponent<InputFieldSubmit>();
        field.onSubmit = new StringUnityEvent();
        field.onSubmit.AddListener(t => submitted = t);
        InputField input = field.GetComponent<InputField>();
        // The newline submits "hi" and is not added to the field's text.
        foreach (char ch in "hi\n") input.Append(ch);
        Assert.Equal("hi", submitted);
        Assert.Equal("hi", input.text);

        var outline = new GameObject("Label").AddComponent<Outline8>();
        var verts = new List<UIVertex> { new UIVertex() };
        outline.ModifyVertices(verts);
        // One vertex becomes nine distinct positions: the original plus eight offset copies.
        Assert.Equal(9, verts.Select(v => v.position).Distinct().Count());

        var b0 = new GameObject("Bench0").AddComponent<TMPro.Examples.Benchmark03>();
        var b1 = new GameObject("Bench1").AddComponent<TMPro.Examples.Benchmark03>();
        b1.SpawnType = 1;
        b1.TheFont = new Font();
        Host.Run(0.1f);
        // Each benchmark spawns twelve "@" labels, TextMeshPro for the default type and TextMesh
        // with the assigned font's material for type 1.
        Assert.Equal(12, Engine.Roots().Count(r => r.GetComponent<TextMeshPro>()?.text == "@"));
        Assert.Equal(12, Engine.Roots().Count(r => r.GetComponent<TextMesh>()?.text == "@" && r.GetComponent<Renderer>().sharedMaterial == b1.TheFont.material));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RoomCaptureSavesEveryRoomAsPngOnEscape()
    {
        string dir = Application.dataPath + "/../Assets/Resources/Thumbnails/";
        // Clears old thumbnails, so the check reads only files written by this run.
        foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
        Data.GetChapter(1).Money += 1000000000;
        // The large money gift pays for unlocking all ten rooms.
        for (int id = 101; id <= 110; id++) ((CLockedGenerator)CCanvas.instance.GetGeneratorById(id)).UnlockClicked();
        Engine.Roots().Find(g => g.name == "RoomCapture").SetActive(true);
        Host.Run(0.1f);
        Input.PressKey(KeyCode.Escape);
        Host.Run(0.1f);
        for (int id = 101; id <= 110; id++)
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(dir + "Room" + id + ".png").Take(4));
        Assert.Empty(Engine.Exceptions);
    }
}
