/*
 * A projectile: FireBullet places it at a local position and activates it, Update pushes it along
 * z each frame, and InitBullet deactivates it once it is 100 units past its start.
 */
using UnityEngine;

public class BulletObj : MonoBehaviour
{
    private float bulletSpeed_;
    private bool fire_;
    public bool Fire { get { return this.fire_; } }
    private float startPos;
    public void InitBullet()
    {
        this.bulletSpeed_ = 0.6f;
        this.fire_ = false;
        // Vector3.zero stays zero when scaled, so this resets to the local origin.
        this.transform.localPosition = Vector3.zero * 1000.0f;
        this.gameObject.SetActive(false);
    }

	public void FireBullet(Vector3 _boatPos)
    {
        this.transform.localPosition = _boatPos;
        this.startPos = transform.localPosition.z;
        fire_ = true;
        this.gameObject.SetActive(true);
    }

    private void Update()
    {
       if(this.fire_)
        {
            Vector3 _pos = this.transform.localPosition;
            // Per-frame step, not scaled by Time.deltaTime; 100 units takes about 167 frames.
            _pos.z += this.bulletSpeed_;
            this.transform.localPosition = _pos;

            if(this.startPos + 100.0f <= this.transform.localPosition.z)
            {
                this.InitBullet();
            }
        }
    }


    private void OnDisable()
    {
        InitBullet();
    }
}
