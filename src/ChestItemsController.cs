/*
 * An empty Unity component with no fields or methods, adding no behaviour.
 */
using UnityEngine;

public class ChestItemsController : MonoBehaviour
{

}
