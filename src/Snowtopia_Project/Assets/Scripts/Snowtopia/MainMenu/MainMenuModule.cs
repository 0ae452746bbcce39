/*
 * Main menu module with no scenes and no per-frame work. Start creates and starts the audio
 * queries service only if none exists yet, so returning to the menu reuses it, and then plays the
 * main menu music.
 */
using System;
using System.Collections.Generic;
using DORBEDEX.Unity.Framework;
using UnityEngine;
using Sirenix.OdinInspector;
using Snowtopia;

[CreateAssetMenu(menuName = "Snowtopia/Modules/MainMenu")]
public class MainMenuModule : SerializedScriptableObject, IModule
{
    public IEnumerable<string> Scenes { get { return new string[0]; } }

    public IEnumerable<Type> Targets { get { yield return null; } }

    public void Start()
    {
        if(Game.AudioQueriesService == null)
        {
            Game.AudioQueriesService = new AudioQueriesService();
            Game.AudioQueriesService.Start();
        }
        Game.AudioQueriesService.PlayMainMenuMusic(MusicId.EarlyOne1);
    }

    public void Update()
    {

    }

    public void End()
    {

    }
}
