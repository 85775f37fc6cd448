/// <summary>
/// A tappable sprite made by createButtonSprite / createLabeledButtonSprite; label is set for the
/// labeled kind.
/// </summary>
public class MGButton : MGUIObject
{
	public MGTextField label;
}
