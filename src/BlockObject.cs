/*
 * Pooled obstacle block that RandomBulletSystem places ahead of the player and slides toward them
 * through BlockUpdate. VisibleBlock must run before BlockUpdate so that speed and physics
 * constraints are set. The side tail objects appear 0.35 s after placement and are hidden again
 * whenever the block is disabled. Touching the player shows a crash effect and applies a combo
 * penalty.
 */
using UnityEngine;
using Common;

public class BlockObject : MonoBehaviour
{
    [SerializeField]
    private GameObject crashEffect_;

    [SerializeField]
    private GameObject[] sideTail_;

    [SerializeField]
    private Rigidbody rigidBody_;

    private float blockSpeed_ = 0.3f;

    public void VisibleBlock(Vector3 _vec, float _speed = 0.3f)
    {
        gameObject.SetActive(true);
        transform.localPosition = _vec;
        crashEffect_.SetActive(false);

        blockSpeed_ = _speed;
        // Only Y position stays free, so the rigidbody can fall or rest vertically while lane and
        // depth come from placement and BlockUpdate alone.
        rigidBody_.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        Invoke("VisibleSideTail", 0.35f);
    }

    private void VisibleSideTail()
    {
        for (int i = 0; i < sideTail_.Length; i++)
        {
            sideTail_[i].SetActive(true);
        }
    }

    public void BlockResume(bool _active)
    {
        if (GameManager.instance_.IsResume)
        {
            // When IsResume is true, Y is frozen as well, so the body cannot move on any axis;
            // otherwise Y is freed again as in VisibleBlock.
            rigidBody_.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY;
        }
        else
        {
            rigidBody_.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }
    }
    
    public void BlockUpdate()
    {
        Vector3 vec = transform.localPosition;
        // Moves a fixed amount per call, not scaled by frame time; with the default speed that is
        // 0.3 units toward negative z each call.
        vec.z -= blockSpeed_;
        transform.localPosition = vec;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == Defines.TAG_PLAYER)
        {
            crashEffect_.SetActive(true);
            float fMinusPoint = 32.5f;
            // Each collision with the player applies this penalty again; nothing here limits it to
            // one hit per block.
            GameUIManager.instance_.ComboCountReset(-fMinusPoint);

            
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < sideTail_.Length; i++)
        {
            sideTail_[i].SetActive(false);
        }
    }
}
