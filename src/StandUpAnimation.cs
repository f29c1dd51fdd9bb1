/*
 * Static one-shot flag: each Awake raises it, and the next read returns true, then clears it.
 */
using UnityEngine;

public class StandUpAnimation : MonoBehaviour
{
	private static bool _isAllowed = false;
	public static bool isAllowed
	{
		get
		{
			bool value = _isAllowed;
			_isAllowed = false;
			return value;
		}
		set { _isAllowed = value; }
	}

	void Awake() { isAllowed = true; }
}
