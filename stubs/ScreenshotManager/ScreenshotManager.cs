// Stand-in for the screenshot plugin's ScreenshotManager. The device photo album is a folder:
// Save (a coroutine) waits a frame, as the capture does, writes a blank 1x1 PNG into the album
// of that name under "Album" in the app's persistent data folder (a file already there gets a
// numbered sibling, as albums keep every photo) and then raises ScreenshotFinishedSaving, whatever
// its callback argument says.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    public static event Action ScreenshotFinishedSaving;

    // A valid 1x1 transparent PNG.
    private static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");

    public static IEnumerator Save(string fileName, string albumName, bool callback)
    {
        yield return null;

        string folder = Path.Combine(Application.persistentDataPath, "Album", albumName);
        Directory.CreateDirectory(folder);

        string path = Path.Combine(folder, fileName);
        string name = Path.GetFileNameWithoutExtension(fileName);
        string extension = Path.GetExtension(fileName);
        for (int i = 1; File.Exists(path); i++)
        {
            path = Path.Combine(folder, name + " " + i + extension);
        }
        File.WriteAllBytes(path, BlankPng);

        Action handler = ScreenshotFinishedSaving;
        if (handler != null)
        {
            handler();
        }
    }
}
