/*
 * Makes a 2D physics car jump when it is clicked, at most once per second, and greys it out with
 * an extra child shown while it is locked. Start caches the Rigidbody2D and a camera, which
 * OnMouseDown then uses to turn the mouse position into a world point for the force.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class JumpCar : MonoBehaviour
{

    Camera cam;

    Rigidbody2D rb2d;
    // Use this for initialization
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        // Keeps the last camera whose clear flags are Depth. If none matches, cam stays unset.
        foreach (Camera cm in Camera.allCameras)
        {
            if (cm.clearFlags == CameraClearFlags.Depth)
            {
                cam = cm;
            }
        }
    }

    private float lastclickedtime;
    void OnMouseDown()
    {
        float sinceLastClick = Time.time - lastclickedtime;

        // lastclickedtime starts at 0, so clicks in the first second of play are ignored. After a
        // jump at 5.0 s, a click at 5.6 s does nothing and one at 6.2 s jumps again.
        if (sinceLastClick > 1.0f)
        {
            Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
            // Pushes upward with 300 units of force at the clicked point, so a click away from the
            // centre also spins the car.
            rb2d.AddForceAtPosition(Vector2.up * 300, new Vector2(pos.x, pos.y));
            lastclickedtime = Time.time;
        }
    }

    /// <summary>
    /// Expects SpriteRenderers on the car itself and on children 0 and 1. Child 2 is visible only
    /// while the car is locked.
    /// </summary>
    public void SetAsLocked(bool _isLock)
    {
        if(_isLock)
        {
            transform.GetComponent<SpriteRenderer>().color = Color.gray;
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.gray;
            transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.gray;
            transform.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            transform.GetComponent<SpriteRenderer>().color = Color.white;
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
            transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
            transform.GetChild(2).gameObject.SetActive(false);
        }
    }
}
