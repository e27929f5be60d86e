/*
 * When another 2D collider enters this trigger, it picks a random clip from sounds, makes the
 * linked character start talking if one is set, and enables and plays the source. It does nothing
 * while the current tutorial is FirstInGame.
 */
using UnityEngine;


public class ManAudioController : MonoBehaviour
{
	public OnGroundCharacterController man;

	public AudioSource source;

	public AudioTypes [] sounds;

	private void OnTriggerEnter2D(Collider2D coll)
	{
		 if (Singleton<TutorialSceneController>.Instance != null &&
		    Singleton<TutorialSceneController>.Instance._currentTutorial != null &&
		    Singleton<TutorialSceneController>.Instance._currentTutorial.type == TutorialController.TutorialType.FirstInGame)
		{
			return;
		}

		source.clip = SoundsController.instance.GetRandomSoundClip(sounds);
		if (man != null)
		{
			man.StartTalk();
		}
		source.enabled = true;
		source.Play();
	}
}
