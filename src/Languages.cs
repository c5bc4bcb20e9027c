/*
 * Holds the localized UI text as string arrays, one group per screen or feature, and is
 * serializable so Unity can fill it; Adshandler reads adsString indices 0 to 5.
 */
using UnityEngine;

[System.Serializable]
public class Languages 
{   
    public string[] perk;
    public string[] investmentname;
    public string[] levelname;
    public string[] Message;
    public string[] accountMenuString;
    public string[] buttonText;
    public string[] investmentMenuString;
    public string[] playfabString;
    public string[] noticeString;
    public string[] abilityString;
    public string[] upgradeString;
    public string[] SigninString;
    public string[] tutorialString;
    public string[] adsString;
}
