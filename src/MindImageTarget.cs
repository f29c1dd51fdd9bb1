using UnityEngine;

/// <summary>
/// The image target: a trigger that tells the receivers on its own object when a player enters it
/// (OnMindEnter), keeps seeing it (OnMindStay) and leaves it (OnMindExit).
/// </summary>
public class MindImageTarget : MonoBehaviour 
{
		void OnTriggerEnter2D(Collider2D other)
		{
				if (other.GetComponent<Player>())
						SendMessage("OnMindEnter", SendMessageOptions.DontRequireReceiver);
		}

		void OnTriggerStay2D(Collider2D other)
		{
				if (other.GetComponent<Player>())
						SendMessage("OnMindStay", SendMessageOptions.DontRequireReceiver);
		}

		void OnTriggerExit2D(Collider2D other)
		{
				if (other.GetComponent<Player>())
						SendMessage("OnMindExit", SendMessageOptions.DontRequireReceiver);
		}
}
