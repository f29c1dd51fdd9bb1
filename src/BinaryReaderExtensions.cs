using System.IO;
using UnityEngine;

public static class BinaryReaderExtensions
{
	public static Vector2 ReadVector2(this BinaryReader reader)
	{
		float x = reader.ReadSingle();
		return new Vector2(x, reader.ReadSingle());
	}

	public static Vector3 ReadVector3(this BinaryReader reader)
	{
		float x = reader.ReadSingle();
		float y = reader.ReadSingle();
		return new Vector3(x, y, reader.ReadSingle());
	}

	// Reads in the order BinaryWriterExtensions.WriteTransform writes.
	public static void ReadTransform(this BinaryReader reader, Transform transform)
	{
		transform.localPosition = reader.ReadVector3();
		float x = reader.ReadSingle();
		float y = reader.ReadSingle();
		float z = reader.ReadSingle();
		transform.localRotation = new Quaternion(x, y, z, reader.ReadSingle());
		transform.localScale = reader.ReadVector3();
		transform.gameObject.SetActive(reader.ReadBoolean());
	}

	// Finds the GameObject at the written path among the loaded objects; null when the path is empty.
	public static GameObject ReadReference(this BinaryReader reader)
	{
		string path = reader.ReadString();
		if (path.Length == 0)
		{
			return null;
		}
		foreach (Transform transform in Object.FindObjectsOfType<Transform>())
		{
			if (BinaryWriterExtensions.PathOf(transform) == path)
			{
				return transform.gameObject;
			}
		}
		return null;
	}

	public static T ReadReference<T>(this BinaryReader reader) where T : Component
	{
		GameObject gameObject = reader.ReadReference();
		return gameObject == null ? null : gameObject.GetComponent<T>();
	}
}
