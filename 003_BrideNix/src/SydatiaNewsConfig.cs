using BrideNix;
using System;
using System.IO;
using UnityEngine;
public class SydatiaNewsConfig : MonoBehaviour
{
    public const string version = "1.2.0";
    public const string fileName = "newsAlreadyRead";

    public static NewsSave newsSaved;
    public static bool enableFakeNews = false;

    public static bool showDebug = true;
    public static void Init()
    {
        LoadSave();
    }

    public static bool firstTimeOnTheScene = true;


    public static void AddNewsAsRead(string newsId)
    {
        newsSaved.alreadyReadNews.Add(newsId);
        Save();
    }

    public static bool IsSydatiaNewsEnabled()
    {
        return true;
    }

    #region "Data Transaction"

    public static void LoadSave()
    {
        var path = Application.persistentDataPath + "/" + SydatiaNewsConfig.fileName;
        var json = ReadWithPath(path);
        // exist
        if (json != null && !String.Empty.Equals(json))
        {
            newsSaved = JsonUtility.FromJson<NewsSave>(json);
        }
        else
        {
            if (showDebug)
                Debug.Log("first time => create defaut save");
            newsSaved = new NewsSave();
        }
    }

    public static void Save()
    {
        // present in an external file .. 
        var path = Application.persistentDataPath + "/" + SydatiaNewsConfig.fileName;
        var json = JsonUtility.ToJson(newsSaved);
        WriteInFilePath(path, json);
    }

    public static string ReadWithPath(string filePath)
    {
        var json = string.Empty;
        try {
            StreamReader theReader = new StreamReader(filePath);

            string line = theReader.ReadLine();
            json = line;

            while (line != null)
            {
                line = theReader.ReadLine();
                json += line;
            }
            theReader.Close();
        }
        catch (Exception e) {
            if (showDebug)
                Debug.Log ("Exception: " + e.Message);
        }
        return json;
    }

    public static void WriteInFilePath(string filePath, string json)
    {
        if (showDebug)
            Debug.Log("write in file : " + json);
        try
        {
            StreamWriter theWriter = new StreamWriter(filePath);
            theWriter.WriteLine(json);
            theWriter.Close();
            if (showDebug)
                Debug.Log("save file at path : " + filePath);
        }
        catch (Exception e)
        {
            if(showDebug)
                Debug.LogError("BIG Exception can't write in folder: " + e.Message);
        }
    }
    #endregion
    #region "Platform"
    public static bool isMobile()
    {
        
#if UNITY_IOS || UNITY_ANDROID || UNITY_WP8
            return true;
#else
        return false;
#endif
    }

    public static bool isPhone()
    {
        return isMobile() && DeviceDiagonalSizeInInches() <= 6.5f;
    }

    public static float DeviceDiagonalSizeInInches()
    {
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

        Debug.Log("Getting device inches: " + diagonalInches);

        return diagonalInches;
    }
    #endregion
}
