using System;

// A language the game can be played in: its code ("en") and its name ("English")
[Serializable]
public struct LanguageDefinition
{
    public string Code;
    public string Name;

    public static LanguageDefinition Default
    {
        get { return new LanguageDefinition { Code = "en", Name = "English" }; }
    }

    public override string ToString()
    {
        return Name + " (" + Code + ")";
    }
}
