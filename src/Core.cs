/*
 * Static holder for game-wide services and level data. CoreModule.Start assigns every field except
 * CurrentLevel, so those fields stay null until that module has started.
 */
using Snowtopia.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Core {
    public static DORBEDEX.Unity.IDebugContextWithProvider Debug;
    public static DORBEDEX.Unity.ILogWithProvider Log;

    public static SaveManager SaveManager;
    public static GameSettings GameSettings;
    public static InputManager InputManager;
    public static System.Random Random;
    public static List<LevelData> Levels;

    public static LevelData CurrentLevel;

    public static ILocalization LocalizationService;

    public static UI.Menu.IMenuController MenuController;
}
