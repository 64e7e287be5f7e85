/*
 * Holds one player's state as plain public fields: numeric identifiers, a PlayerStatus value with
 * play-ready and play-ended flags, movie name, length and current-time text, latency, upload
 * progress, file counters, and device name, IP and MAC strings. There is no behaviour;
 * Serializable lets Unity serialize it.
 */
using UnityEngine;

[System.Serializable]
public class PlayerInfo
{
    public int netID;
    public int categoryid;
    public int projid;
    public PlayerStatus status;
    public bool isPlayEnd;
    public bool isPlayReady;
    public int duration;
    /// <summary>
    /// Length and current time are kept as strings, while duration is a separate int.
    /// </summary>
    public string movieNameAll;
    public string moviename;
    public string movieLength;
    public string movieCurtime;
    public long latency = 0;
    public float delta;
    public float uplodProgress = 0f;
    public int filecount=0;
    public int curfile=0;
    public string path = "";
    public string playerName = "";
    public string playerIP = "";
    public string isMobile = "";
    public string macAddr = "";
    public int movieCount = 1;

}
