/*
 * Loops a tutorial hand swipe for as long as the object is enabled: after a 0.3-second delay the
 * hand moves from x 3 to x 5 with a cubic ease-in over 0.7 seconds, fades out over 0.2 seconds,
 * slides back over 0.7 seconds, and turns opaque white again on arrival.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorHandSwipe : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _tutorHandSprite;
    private Sequence _sequence;

    void OnEnable()
    {
        // Resets position and color so each enable starts from the same pose, even after a kill
        // mid-loop.
        _tutorHandSprite.transform.position = new Vector3(3f, 0.1f, 0f);
        _tutorHandSprite.color = Color.white;

        var seq = DOTween.Sequence();
        seq.Append(_tutorHandSprite.transform.DOMove(new Vector3(5f, 0.1f, 0f), 0.7f).SetDelay(0.3f)
            .SetEase(Ease.InCubic));
        seq.Append(_tutorHandSprite.DOFade(0f, 0.2f));
        seq.Append(_tutorHandSprite.transform.DOMove(new Vector3(3f, 0.1f, 0f), 0.7f).OnComplete(ShowSprite));
        seq.SetLoops(-1);
        _sequence = seq.Play();
    }

    void OnDisable()
    {
        // The endless swipe ends with the object; OnEnable starts a new one.
        _sequence.Kill();
    }

    private void ShowSprite()
    {
        _tutorHandSprite.color = Color.white;
    }
}
