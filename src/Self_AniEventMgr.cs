/*
 * Provides methods that animation events call to deactivate or destroy this component's own
 * GameObject.
 */
using UnityEngine;

public class Self_AniEventMgr : MonoBehaviour
{
	// DisAble Event
	public void Event_GameObject_DisAble() { transform.gameObject.SetActive(false); }
	public void Event_GameObject_Destroy() { Destroy(transform.gameObject); }

	public void Event_SoundPlay(string _clipName)
	{
	}

}
