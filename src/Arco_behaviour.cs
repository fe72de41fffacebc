/*
 * Spins this object's local Y angle at 150 degrees per second, times multiplicador, holding a
 * fixed X tilt.
 */
using UnityEngine;

public class Arco_behaviour : MonoBehaviour
{

    public float xRotation;
    public float yRotation;
    public float multiplicador;

    // Update is called once per frame
    void Update()
    {
        yRotation += Time.deltaTime * 150;
        transform.localEulerAngles = new Vector3(xRotation, yRotation * multiplicador, 0 );
    }

 
 
}
