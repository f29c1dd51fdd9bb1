/*
 * Reads back, in the same order, the vectors, transforms and object references that
 * BinaryWriterExtensions writes. The bytes have no markers, so a read that skips or adds a field
 * shifts every later field.
 */
using System.IO;
using UnityEngine;

public static class BinaryReaderExtensions
{
	public static Vector2 ReadVector2(this BinaryReader reader)
	{
		// x is read first, then y, matching the order Write(Vector2) writes them.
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
		// The four floats come in x, y, z, w order, as WriteTransform writes them.
		transform.localRotation = new Quaternion(x, y, z, reader.ReadSingle());
		transform.localScale = reader.ReadVector3();
		transform.gameObject.SetActive(reader.ReadBoolean());
	}

	// Finds the GameObject with the written instance id among all loaded objects, active or not; null for 0.
	public static GameObject ReadReference(this BinaryReader reader)
	{
		int id = reader.ReadInt32();
		if (id == 0)
		{
			return null;
		}
		foreach (GameObject gameObject in Resources.FindObjectsOfTypeAll<GameObject>())
		{
			if (gameObject.GetInstanceID() == id)
			{
				return gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Null when the id is 0, when no object has that id, or when the object has no T.
	/// </summary>
	public static T ReadReference<T>(this BinaryReader reader) where T : Component
	{
		GameObject gameObject = reader.ReadReference();
		return gameObject == null ? null : gameObject.GetComponent<T>();
	}
}
