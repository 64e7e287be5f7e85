/*
 * Orbits the object around its parent's position about the world Y axis at 15 × speed degrees per
 * second, while also spinning it about its own Y axis at 15 degrees per second.
 */
using UnityEngine;

public class SubSphere : MonoBehaviour
{
    public float speed = 1;
    // Use this for initialization
    void Start()
    {
        InitializeSphere();
    }
    void Update()
    {
        UpdateSphere();
    }
    public void InitializeSphere()
    {
    }
    public void UpdateSphere() { SubUpdate(); }
    // Update is called once per frame
    void SubUpdate()
    {
        // Needs a parent, because a root object has no parent transform to orbit.
        transform.RotateAround(gameObject.transform.parent.transform.position, new Vector3(0.0f, 1.0f, 0.0f), speed * 15 * Time.smoothDeltaTime);
        transform.Rotate(new Vector3(0.0f, 15 * Time.smoothDeltaTime, 0.0f));

    }
}
