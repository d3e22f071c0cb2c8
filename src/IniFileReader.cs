/*
 * Reads name-value pairs from Init.ini in the folder above the game's data folder, loading the
 * file once into two index-aligned lists. GetInitValue returns a stored value through its ref
 * argument, or records the given default both in memory and as a new line in the file. Reload
 * forces the file to be read again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public class IniFileReader
{
    static List<string> ids = new List<string>();
    static List<string> values = new List<string>();
    static bool hasRead = false;

    public static string GetPath()
    {
        string path = Application.dataPath;

        string[] folders = path.Split('/');

        path = string.Empty;
        // Drops the last path segment, e.g. /Game/Game_Data splits into "", Game, Game_Data and
        // becomes /Game/.
        for(int i=0;i<folders.Length - 1; i++)
        {
            path += folders[i] + "/";
        }

        return path;

    }

    public static bool GetInitValue(string initName, ref string defaultValue)
    {
        if(!hasRead)
        {
            Init();
        }

        int id = ids.GetId(initName);

        // Unknown names are written back as name, space, value; the default is left as passed, and
        // false tells the caller no stored value existed.
        if(id == -1)
        {
            ids.Add(initName);
            values.Add(defaultValue);
            File.AppendAllText(GetPath() + "/Init.ini", initName + " " + defaultValue + Environment.NewLine);
            return false;
        }

        defaultValue = values[id];

        return true;
    }


    public static void Reload()
    {
        hasRead = false;
        Init();
    }

    static void Init()
    {
        if (hasRead)
            return;

        hasRead = true;

        string iniPath = GetPath() + "/Init.ini";

        ids.Clear();
        values.Clear();

        if (!File.Exists(iniPath))
        {
            // A missing file is created empty, so every lookup then falls back to its default.
            File.Create(iniPath).Close();
            Thread.Sleep(10);
            return;
        }

        ids.AddRange(File.ReadAllLines(iniPath));

        for (int i = 0; i < ids.Count; i++)
        {

            // Each line is split at its first space: the value is taken first, then the line is cut
            // down to the name.
            values.Add(ids[i].Substring(ids[i].IndexOf(' ') + 1));
            ids[i] = ids[i].Split(' ')[0];
        }
    }
}
