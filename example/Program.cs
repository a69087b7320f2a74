// The host's part of the game, as Unity would do it: build the loading scene, run the frame loop in
// real time for the seconds given (20 by default), then send the app to the background (pause),
// which saves the game and schedules the notifications, and quit.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0]) : 20f;
        string save = args.Length > 1 ? args[1] : "save";
        Host.Start(save);
        Host.Run(seconds, true);
        Engine.ApplicationPause(true);
        Engine.ApplicationQuit();

        CPlayerData data = CPlayerController.instance.PlayerData;
        Console.WriteLine("== Top menu: cat " + data.Name + ", chapter " + CCanvas.instance?.chapterId
            + " money " + data.GetMoney(CCanvas.instance != null ? CCanvas.instance.chapterId : 1) + ", cash " + data.Cash);
        Console.WriteLine("== Open popups: " + string.Join(", ", SystemController.listPopup.Select(p => p.name)));
        Console.WriteLine("== Saved in " + System.IO.Path.GetFullPath(Application.persistentDataPath));
    }
}
