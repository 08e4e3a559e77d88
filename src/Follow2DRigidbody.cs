using UnityEngine;

/// <summary>
/// On the main camera: follows the current car's body in x and y, keeping its own z.
/// </summary>
public class Follow2DRigidbody : MonoBehaviour
{
    public static Follow2DRigidbody Instance;

    Rigidbody2D target;

    void Awake()
    {
        Instance = this;
    }

    public void AssignCamera()
    {
        target = GameController.Instance._currentcarcontroller.rbCarBody;
    }

    void LateUpdate()
    {
        if (target == null)
            return;
        transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
    }
}
