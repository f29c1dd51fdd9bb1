// Stand-in for Puppet2D's global control script: holds whether the character rig is mirrored.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
	public bool flip;
}
