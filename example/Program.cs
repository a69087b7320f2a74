// The host's part of the game, as Unity would do it: build the loading scene, run the frame loop in
// real time for the seconds given (20 by default), then send the app to the background (pause),
// which saves the game and schedules the notifications, and quit. With "play" the host also
// delivers a player's taps, one a second: where the tutorial points, else on the first room's
// collect button.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0]) : 20f;
        string save = args.Length > 1 ? args[1] : "save";
        bool play = args.Length > 2 && args[2] == "play";
        Host.Start(save);
        for (float t = 0; t < seconds && !Engine.QuitRequested; t++)
        {
            Host.Run(Math.Min(1f, seconds - t), true);
            if (play && CCanvas.instance != null) Tap(CCanvas.instance.popupTutorial);
        }
        Engine.ApplicationPause(true);
        Engine.ApplicationQuit();

        if (CCanvas.instance != null)
        {
            CTopMenu top = CCanvas.instance.topMenu;
            Console.WriteLine("== Top menu: cat " + top.catName.text + ", chapter " + CCanvas.instance.chapterId + " money "
                + top.heartValue.text + " " + top.heartType.text + ", cash " + top.cashValue.text);
            CUiWelcomeBack welcome = CCanvas.instance.welcomeBackPopup;
            if (welcome.GetActive()) Console.WriteLine("== Welcome back: " + welcome.chaptersMoney[0].text);
        }
        Console.WriteLine("== Open popups: " + string.Join(", ", SystemController.listPopup.Select(p => p.name)));
        Console.WriteLine("== Saved in " + System.IO.Path.GetFullPath(Application.persistentDataPath));
    }

    static void Tap(CPopupTutorial tutorial)
    {
        var tap = new PointerEventData(null);
        if (tutorial.gameObject.activeInHierarchy && tutorial.group.alpha >= 1)
        {
            Vector3 hint = tutorial.hintCircle.GetComponent<RectTransform>().anchoredPosition3D;
            tap.position = new Vector2(hint.x + Screen.width / 2f, hint.y + Screen.height / 2f);
            tutorial.OnPointerDown(tap);
            tutorial.OnPointerUp(tap);
        }
        else if (CCanvas.instance.GetGeneratorById(101) != null)
            CCanvas.instance.GetGeneratorById(101).btnCollectMoney.OnPointerClick(tap);
    }
}
