/// <summary>
/// Applying unlocks the chosen speciality type in the current gameplay session.
/// </summary>
public class SpecialityUnlockable : IUnlockable
{
	public ESpecialityType Speciality;

	public void Apply()
	{
		Game.GameplaySession.UnlockSpeciality(Speciality);
	}
}
