/*
 * Gives subclasses an overridable method that destroys the whole GameObject.
 */
using UnityEngine;

public class Destroyable : MonoBehaviour
{
    protected virtual void Destroy()
    {
        Destroy(gameObject);
    }
}
