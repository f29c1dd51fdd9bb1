/// <summary>
/// Receives a held signal from a switch: true while activated, false on release.
/// </summary>
public interface ITriggerable
{
	void Trigger(bool activated);
}
