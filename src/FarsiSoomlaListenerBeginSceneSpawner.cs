using Soomla.Profile;
using UnityEngine;

public class FarsiSoomlaListenerBeginSceneSpawner : MonoBehaviour 
{
    void Awake()
    {
    }
}
