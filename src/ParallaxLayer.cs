using UnityEngine;



public class ParallaxLayer : MonoBehaviour
{
    public float offset;
    public float parallaxFactor;


    private ParallaxCamera _camera;

    /// <summary>
    /// Each enable resets x to offset, discarding earlier moves. While enabled, the layer follows
    /// the moves of the ParallaxCamera on the main camera.
    /// </summary>
    void OnEnable()
    {
        var position = transform.position;
        position.x = offset;
        transform.position = position;
        _camera = Camera.main != null ? Camera.main.GetComponent<ParallaxCamera>() : null;
        if (_camera != null)
            _camera.onCameraTranslate += Move;
    }

    void OnDisable()
    {
        if (_camera != null)
            _camera.onCameraTranslate -= Move;
    }

    public void Move(float delta)
    {
        Vector3 newPos = transform.position;
        newPos.x -= delta * parallaxFactor;
        transform.position = newPos;
    }

    /// <summary>
    /// Positions from x = 0, not from offset. Example: delta 10 with factor 0.5 gives x = -5.
    /// </summary>
    public void PreMove(float delta)
    {
        Vector3 newPos = transform.position;
        newPos.x = 0;
        newPos.x -= delta * parallaxFactor;
        transform.position = newPos;
    }
}
