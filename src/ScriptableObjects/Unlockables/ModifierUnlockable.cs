/// <summary>
/// Applying registers the modifier with the modifiable binder, then records it in the session's
/// modifier list.
/// </summary>
public class ModifierUnlockable : IUnlockable
{
	public Modifier Modifier = new Modifier();

	public void Apply()
	{
		Game.ModifiableBinder.AddModifier(this.Modifier);
		Game.GameplaySession.Modifiers.Add(this.Modifier);
	}
}
