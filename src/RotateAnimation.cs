/*
 * Spins the object without end at speed degrees per second about transform.forward until StopAnim
 * is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RotateAnimation : MonoBehaviour
{
    public float speed = -75;
    

    private float lastTime;

    private bool isCancled;

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }
    void Update()
    {
        if(isCancled)
        {
            return;
        }

        var delta = Time.realtimeSinceStartup - lastTime;
        
        // Real-time deltas keep it turning while Time.timeScale is zero. Nothing clears isCancled,
        // so StopAnim is final.
        transform.Rotate(transform.forward * (delta * speed));

        lastTime = Time.realtimeSinceStartup;
    }

    public void StopAnim()
    {
        isCancled = true;
        
    }

    
}
