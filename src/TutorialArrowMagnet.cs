/*
 * Registers each instance in a static dictionary under its type on Awake and removes it on
 * destroy. Dictionary.Add throws if two live instances share one type.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialArrowMagnet : MonoBehaviour
{
    public static Dictionary<TutorialArrowMagnetTypes, TutorialArrowMagnet> dict = new Dictionary<TutorialArrowMagnetTypes, TutorialArrowMagnet>();
    public TutorialArrowMagnetTypes type;
    public float offsetX;
    void Awake()
    {
        dict.Add(type, this);
    }

    void OnDestroy()
    {
        dict.Remove(type);
    }
}
