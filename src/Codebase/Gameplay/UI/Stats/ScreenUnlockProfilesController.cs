using System;
using UnityEngine;

// The "resort" tab of the stats screen: every visitor profile of the game, unlocked or still locked, with its
// name and description as tooltip. It follows the unlocks while it is shown.
public class ScreenUnlockProfilesController : StatsWindow
{
    public static Action OnStatsWindowResortShownCallback;

    [SerializeField] private StatsVisitorsUnlockWidget m_ProfileModel;
    [SerializeField] private Transform m_ProfilesRoot;

    protected override void Show()
    {
        base.Show();

        Game.DemoGameplayControler.OnProfileUnlocked += OnProfileUnlocked;
        Build();

        OnStatsWindowResortShownCallback?.Invoke();
    }

    protected override void Hide()
    {
        base.Hide();

        Game.DemoGameplayControler.OnProfileUnlocked -= OnProfileUnlocked;
    }

    private void OnProfileUnlocked(VisitorProfile a_profile)
    {
        Build();
    }

    private void Build()
    {
        for (int i = m_ProfilesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_ProfilesRoot.GetChild(i).gameObject);
        }

        foreach (VisitorProfile profile in Game.Data.VisitorsData.VisitorProfiles)
        {
            bool isUnlocked = Game.DemoGameplayControler.ProfilControllers.Exists(x => x.Profile == profile);
            StatsVisitorsUnlockWidget widget = Instantiate(m_ProfileModel, m_ProfilesRoot);
            widget.Inflate(isUnlocked ? profile.Thumbnail : profile.ThumbnailLocked, profile.NameLocalized + "\n" + profile.DescriptionLocalized);
            widget.SetUnlockState(isUnlocked);
        }
    }
}
