/*
 * Exposes its serialized unlock object through a read-only property.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LockItem : MonoBehaviour
{
    [SerializeField]
    private GameObject unlock;

    public GameObject Unlock
    {
        get
        {
            return unlock;
        }
    }
}
