/*
 * Serializable record pairing two UI text labels with a file path and video info.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ContentFileInfo
{
    public Text txtFile;
    public Text txtInfo;
    public string path;
    public string videoInfo;
}
