using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        // Create a sequence
        Sequence s = DOTween.Sequence();

        s.Append(target.DOMoveY(2, 1));

        // Join runs the rotation alongside the preceding Append, so both fill the first second.
        s.Join(target.DORotate(new Vector3(0, 135, 0), 1));

        // Appended after them, so Duration() is 2 seconds when the relative X move is inserted
        // below.
        s.Append(target.DOScaleY(0.2f, 1));

        // Insert a relative X move at the start that lasts as long as the whole Sequence
        s.Insert(0, target.DOMoveX(4, s.Duration()).SetRelative());

        // Set the whole Sequence to loop 4 times
        s.SetLoops(4, LoopType.Yoyo);
    }
}
