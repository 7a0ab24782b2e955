/*
 * Moves two cubes back and forth forever, cubeA through the DOMove shortcut and cubeB through a
 * generic getter/setter tween, each relative to its start by (-2, 2, 0) over one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Create code tween
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);

        // Create codeless tween
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }
}
