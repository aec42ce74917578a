/*
 * Serializable pair that links a GameManager.ScreenName value to a GameObject, editable in the
 * Inspector.
 */
using UnityEngine;
using EVP;

[System.Serializable]
public class Screen
{
    
    public GameManager.ScreenName _ScreenName;
    public GameObject ScreenObject;


}
