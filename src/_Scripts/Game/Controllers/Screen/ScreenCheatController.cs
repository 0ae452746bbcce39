/*
 * Cheat panel screen for changing game speed, creating workers, unlocking visitors, buildings and
 * researches, and choosing a skier placement tool. CheatGameSpeed is static state; the input field
 * is filled from it on Start and OnEnable and written back through SetGameSpeed. Show pauses the
 * three game clocks and enables the cheat key, and Hide restarts those clocks. Update calls Hide
 * when that key is pressed. The visitor spawn list is rebuilt from the current ski-center
 * buildings on Start and after unlocking all visitors.
 */
using SpiritLand.BuildingSystem;
using DORBEDEX.Unity;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenCheatController : Screen
{
	public static float CheatGameSpeed { get; private set; } = 1.0f;

	[SerializeField]
	InputField m_GameSpeedInput;

	[SerializeField]
	Transform m_SpwanVisitorsTransform;

	[SerializeField]
	CheatSpawnSnowfrontWidget m_SnowfrontCheatModel;

	[SerializeField]
	InputField m_WorkforceInput;

	private InputKeyCombiner m_inputSourceCheat;

    /// <summary>
    /// Fetches the cheat key controls from the input manager on first use and caches them.
    /// </summary>
    private InputKeyCombiner inputSourceCheat
    {
        get
        {
            if (m_inputSourceCheat == null)
                m_inputSourceCheat = Core.InputManager.GetKeyControls(EInputType.CheatShow);
            return m_inputSourceCheat;
        }
    }

    private void InflateGameSpeed()
    {
        m_GameSpeedInput.text = CheatGameSpeed.ToString();
    }

    public void SetGameSpeed()
    {
        if (m_GameSpeedInput == null)
            return;

        // TryParse writes 0 to null_out when the text is not a number, so invalid text sets
        // CheatGameSpeed to 0 rather than keeping the previous speed.
        float null_out = CheatGameSpeed;
        float.TryParse(m_GameSpeedInput.text, out null_out);

        CheatGameSpeed = null_out;
    }

    public void SetGameSpeed(float a_speed)
    {
        CheatGameSpeed = a_speed;

        m_GameSpeedInput.text = a_speed.ToString();
    }

	private void InflateSpawnVisitors()
	{
		// Children are destroyed back to front with DestroyImmediate, so each remaining index
		// stays valid while the list shrinks.
		int l_childCount = m_SpwanVisitorsTransform.childCount;
		for (int i = l_childCount - 1; 0 <= i; --i)
			DestroyImmediate(m_SpwanVisitorsTransform.GetChild(i).gameObject);

		// One spawn widget per building whose script is a SkiCenterScript, each inflated with that
		// building.
		foreach (var l_skiCenter in Game.BuildingService.Buildings.FindAll(x => x.Descriptor.BuildingScript is SkiCenterScript).ToList())
		{
			Instantiate(m_SnowfrontCheatModel, m_SpwanVisitorsTransform).Inflate(l_skiCenter);
		}
	}

	public void OnCreateWorkforce()
	{
		int l_sex = 0;
		// Non-numeric, zero or negative text leaves l_sex at 0 or below, so no worker is created.
		int.TryParse(m_WorkforceInput.text, out l_sex);
		for (int i = 0; i < l_sex; ++i)
			Game.WorkerPool.CreateWorker();
	}

	public void OnUnlockAllVisitors()
	{
		foreach (VisitorProfile item in Game.Data.VisitorsData.VisitorProfiles)
		{
			Game.DemoGameplayControler.UnlockProfile(item);
		}
		InflateSpawnVisitors();
	}

	public void OnSelectVisitorsCreatorTool()
	{
		VisitorProfile l_profile = Game.Resources.GenericBeginnerProfile;
		Interface.InterfaceService.SetTool(new CheatPlaceSkierInterfaceTool(l_profile));
		Togle();
	}

	public void OnUnlockAllBuildings()
	{     
		foreach (BuildingDescriptor item in Game.Data.BuildingsData.Buildings)
		{
			Game.GameplaySession.Buildings.Unlock(item);
		}
	}

	public void OnUnlockAllCommonResearches(){
		foreach (var category in Game.Data.ResearchesData.Researchables)
		{
            foreach (var researchLine in category.Researchables)
            {
                // Only researches with no speciality are finished here; matching specialities are
                // handled by OnUnlockAllSpecialityResearches.
                if (researchLine.Research.Speciality == ESpecialityType.None)
                {
                    Game.ResearchService.FinishInstantResearch(researchLine.Research, true);
                }
            }
        }
    }

    public void OnUnlockAllSpecialityResearches(ResearchableSpeciality a_speciality)
    {
        foreach (var category in Game.Data.ResearchesData.Researchables)
        {
            foreach (var researchLine in category.Researchables)
            {
                // Finishes every research whose speciality equals the one passed in.
                if (a_speciality.Speciality == researchLine.Research.Speciality)
                {
                    Game.ResearchService.FinishInstantResearch(researchLine.Research, true);
                }
            }
        }
    }

	private void Start()
	{
		InflateSpawnVisitors();
		InflateGameSpeed();
	}

	private void OnEnable()
	{
        InflateGameSpeed();
    }

	private void Update()
	{
		if (inputSourceCheat.GetKeyDown())
		{
			Hide();
		}
	}

	public override void Show()
	{
		base.Show();
        // The cheat key is enabled while the panel is shown, which lets Update close the panel
        // with it.
        inputSourceCheat.SetState(true);
		Game.SimulationTimeSeconds.Pause();
		Game.GameTimeHours.Pause();
		Game.GameTimeUnscaled.Pause();
	}

	public override void Hide()
	{
		base.Hide();
		Game.SimulationTimeSeconds.Start();
		Game.GameTimeHours.Start();
		Game.GameTimeUnscaled.Start();
	}
}
