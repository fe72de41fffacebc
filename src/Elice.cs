/*
 * Spins this object about its local X axis at 500 degrees per second.
 */
using UnityEngine;

public class Elice : MonoBehaviour
{

    public float xRotation;
    private void FixedUpdate()
    {
        xRotation += Time.deltaTime * 500;
        transform.localEulerAngles = new Vector3(xRotation, transform.rotation.y, transform.rotation.z);
    }
}
