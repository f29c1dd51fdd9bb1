using System.IO;
using UnityEngine;

public static class BinaryWriterExtensions
{
	public static void Write(this BinaryWriter writer, Vector2 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
	}

	public static void Write(this BinaryWriter writer, Vector3 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}

	// Local position, rotation and scale, then whether the object is active.
	public static void WriteTransform(this BinaryWriter writer, Transform transform)
	{
		Quaternion rotation = transform.localRotation;
		writer.Write(transform.localPosition);
		writer.Write(rotation.x);
		writer.Write(rotation.y);
		writer.Write(rotation.z);
		writer.Write(rotation.w);
		writer.Write(transform.localScale);
		writer.Write(transform.gameObject.activeSelf);
	}

	// A reference is the instance id of its GameObject, 0 for null.
	public static void WriteReference(this BinaryWriter writer, Object obj)
	{
		if (obj == null)
		{
			writer.Write(0);
			return;
		}
		GameObject gameObject = obj is Component ? ((Component)obj).gameObject : (GameObject)obj;
		writer.Write(gameObject.GetInstanceID());
	}
}
