/*
 * Keeps the best score and a saved game in PlayerPrefs and talks to the social platform. SaveScore
 * stores a new best under "BestScore" and reports it, and Start authenticates the local user and
 * reports the stored best. SaveData packs ships, dangers, ghosts and counters into one string
 * under "Data", which GetData returns and ClearData deletes. CreatScore spawns floating score text
 * handled by ScoreMesh.
 */
using UnityEngine;
using System.Collections;

public class Data : MonoBehaviour
{
    public static bool SaveScore(int S)
    {
        // GetInt gives 0 for a missing key, so the first positive score becomes the best; an equal
        // score doesn't overwrite it.
        int H = PlayerPrefs.GetInt("BestScore");
        if (S > H)
        {
            PlayerPrefs.SetInt("BestScore", S);
            ReportHighScore(S);
            return true;
        }
        return false;
    }

    void Start()
    {
        Load();
        int H = PlayerPrefs.GetInt("BestScore");
        // Reported right after authentication is started, without waiting for its callback.
        ReportHighScore(H);
    }

    public static int GetBS()
    {
        return PlayerPrefs.GetInt("BestScore");
    }

    public void Load()
    {
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            
        }
    }

    public static void ReportHighScore(int Score)
    {
        // Reporting is skipped only in the macOS editor; every other platform calls Social
        // directly.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            Social.ReportScore(Score, "BestScore", success =>
            {
                Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            });
        }
    }

    public static void ShowHighScore()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowLeaderboardUI("BestScore", UnityEngine.SocialPlatforms.TimeScope.AllTime);
        }
    }

    public static bool IsOldData()
    {
        // GetString returns an empty string for a missing key, so a deleted or never-written save
        // both count as no data.
        if (PlayerPrefs.GetString("Data") == string.Empty) return false;
        return true;
    }

    /// <summary>
    /// Builds newline-separated sections: ships as "Type x y dx dy", then dangers and ghosts as "x
    /// y", entries joined by "&amp;", then Life, Score, Level, TimeGame and NOM one per line. For
    /// example, dangers at (1,2) and (3,4) give "1 2&amp;3 4".
    /// </summary>
    public static void SaveData(ArrayList AllShip, ArrayList AllDanger, ArrayList AllGhost, int Life, int Score, int Level, int TimeGame, int NOM)
    {
        string SaveData = string.Empty;
        for (int i = 0; i < AllShip.Count; i++)
        {
            Ship S = (Ship)AllShip[i];
            // Dead ships are left out of the save.
            if (!S.IsDie)
            {
                SaveData += S.Type + " " + S.Position2D.x + " " + S.Position2D.y + " " + S.Direction2D.x + " " + S.Direction2D.y;
                if (i < AllShip.Count - 1) SaveData += "&";
            }
        }
        SaveData += "\n";
        for (int i = 0; i < AllDanger.Count; i++)
        {
            Danger D = (Danger)AllDanger[i];
            SaveData += D.Position2D.x + " " + D.Position2D.y;
            if (i < AllDanger.Count - 1) SaveData += "&";
        }
        SaveData += "\n";
        for (int i = 0; i < AllGhost.Count; i++)
        {
            // Ghosts are read as Danger components too.
            Danger D = (Danger)AllGhost[i];
            SaveData += D.Position2D.x + " " + D.Position2D.y;
            if (i < AllGhost.Count - 1) SaveData += "&";
        }
        SaveData += "\n" + Life;
        SaveData += "\n" + Score;
        SaveData += "\n" + Level;
        SaveData += "\n" + TimeGame;
        SaveData += "\n" + NOM;


        PlayerPrefs.SetString("Data", SaveData);
    }

    public static void ClearData()
    {
        PlayerPrefs.DeleteKey("Data");
    }

    public static string GetData()
    {
        return PlayerPrefs.GetString("Data");
    }

    public static void CreatScore(Vector2 Position, int S, bool IsBonus)
    {
        // Zero or negative scores create no text.
        if (S <= 0) return;
        GameObject ScoreObject = Instantiate(Resources.Load("Models/Text"), new Vector3(Position.x, 0.1f, Position.y + 0.25f), Camera.main.transform.rotation) as GameObject;
        TextMesh TxtMesh = ScoreObject.GetComponent<TextMesh>();
        // Channels are given on a 0-255 scale and divided by 255 into Color's 0-1 range.
        TxtMesh.color = new Color(239, 239, 226,255) / 255;
        TxtMesh.fontSize = 40;
        int Delay = 0;
        if (IsBonus)
        {
            TxtMesh.text = "Bonus " + S;
            // The cast binds before the division, so a TimeMove of 7.5 gives 7 / 2 = 3; the hidden
            // bonus text gets this delay through ScoreMesh.
            Delay = (int)GameManage.TimeMove / 2;
            TxtMesh.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            TxtMesh.text = S.ToString();
        }

        ScoreObject.layer = 11;
        ScoreMesh SM = ScoreObject.AddComponent<ScoreMesh>();
        SM.Load(TxtMesh, Delay, 1);
    }
}
