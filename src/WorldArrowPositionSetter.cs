/*
 * At Start, lines this object up on the first registered place of the same type, keeping its own
 * height. If no place matches, the null reference is caught and the object stays where it is.
 */
using System.Linq;
using UnityEngine;

public class WorldArrowPositionSetter : MonoBehaviour
{
    public TopObjectTypes type;
    void Start()
    {
        try
        {
            var p = Singleton<TopObjectRegistrator>.Instance.places.FirstOrDefault(place => place.type == type).transform.position;
            p.y = transform.position.y;
            transform.position = p;
        }
        catch (System.Exception)
        {

        }
    }
}
