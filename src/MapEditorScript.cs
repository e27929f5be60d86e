/*
 * Singleton component holding save folder and file names; Start and Update do nothing.
 */
using UnityEngine;
using MiriZa.SDK.ExEvent;

public class MapEditorScript : Singleton<MapEditorScript>
{
    public string Saves_Folder;
    public string Save_File;

    void Start()
    {
           
    }

    void Update()
    {
    }
}
