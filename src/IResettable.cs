using System.IO;

/// <summary>
/// An object whose state the level saves on start and restores after a death.
/// </summary>
public interface IResettable
{
	void SaveObjectState(BinaryWriter writer);
	void RestoreObjectState(BinaryReader reader);
}
