/*
 * Plays menu sounds through AudioManager. The raw methods play a fixed clip, while PlaySelect and
 * PlaySelectOnUpdate pick the up or down clip from the sign of the vertical or horizontal axes and
 * their Gravity variants.
 */
using UnityEngine;

public class MenuAudio : MonoBehaviour {

		private bool soundOn = false;

		public void PlaySelect()
		{
				// A positive reading on either axis wins over a negative one; if both axes read
				// zero, nothing plays.
				if (InputManager.GetAxisRaw("UpDown") > 0 || InputManager.GetAxisRaw("GravityUpDown") > 0)
				{
						AudioManager.Instance().Play2D("menu-up", 1f, 1f); 
				}
				else if (InputManager.GetAxisRaw("UpDown") < 0 || InputManager.GetAxisRaw("GravityUpDown") < 0)
				{
						AudioManager.Instance().Play2D("menu-down", 1f, 1f);	 
				}
		}
		
		public void PlayDownRaw()
		{
				AudioManager.Instance().Play2D("menu-down", 1f, 1f); 
		}
		
		public void PlayUpRaw()
		{
				AudioManager.Instance().Play2D("menu-up", 1f, 1f); 
		}
		
		public void PlayErrorRaw()
		{
				AudioManager.Instance().Play2D("menu-error", 1f, 1f); 
		}
		
		public void PlaySelectRaw()
		{
				AudioManager.Instance().Play2D("menu-select", 1f, 1f); 
		}

		public void PlaySubmit()
		{
				AudioManager.Instance().Play2D("menu-select", 1f, 1f); 
		}
		
		public void PlayBack()
		{
				AudioManager.Instance().Play2D("menu-back", 1f, 1f); 
		}
		
		public void PlaySelectOnUpdate()
		{
				// soundOn is re-armed only when both horizontal axes read exactly zero, so holding
				// a direction plays once. It starts false, so the first sound needs a neutral
				// reading first.
				if(soundOn)
				{
						if(InputManager.GetAxisRaw("LeftRight") > 0 || InputManager.GetAxisRaw("GravityLeftRight") > 0)
						{
								AudioManager.Instance().Play2D("menu-up", 1f, 1f); 				
								soundOn = false;
						}	
						else if(InputManager.GetAxisRaw("LeftRight") < 0 || InputManager.GetAxisRaw("GravityLeftRight") < 0)
						{
								AudioManager.Instance().Play2D("menu-down", 1f, 1f); 	
								soundOn = false;
						}	
				}else if(InputManager.GetAxisRaw("LeftRight") == 0 && InputManager.GetAxisRaw("GravityLeftRight") == 0){
						soundOn = true;
				}
		}
}
