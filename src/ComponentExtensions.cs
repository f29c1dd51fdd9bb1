using UnityEngine;

public static class ComponentExtensions
{
	// Returns the component of type T on the same object; a missing one is an error.
	public static T RequireComponent<T>(this Component component) where T : Component
	{
		T result = component.GetComponent<T>();
		if (result == null)
		{
			string message = component.name + " requires a " + typeof(T).Name + " component";
			Debug.LogError(message);
			throw new System.InvalidOperationException(message);
		}
		return result;
	}
}
