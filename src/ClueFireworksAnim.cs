/*
 * Flies a particle object along a generated path. Show instantiates the prefab at the start point.
 * PlayAnim hides it, picks one of two path shapes at random and tweens it to the target over 1.5
 * s. The object reappears 0.4 s in. After a 0.15 s pause it destroys itself and then calls the
 * optional callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ClueFireworksAnim : MonoBehaviour
{
    public static void Show(Vector3 from, Vector3 to, Action onComplete = null)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/ClueFireworks");
        prefab = Instantiate(prefab);
        prefab.transform.position = from;

        ClueFireworksAnim anim = prefab.GetComponent<ClueFireworksAnim>();
        anim.PlayAnim(from, to, onComplete);
    }

    public void PlayAnim(Vector2 from, Vector2 to, Action onComplete)
    {
        gameObject.SetActive(false);
        // Integer Range(0, 2) returns 0 or 1, so each shape has even odds.
        ParticleMoveType type = UnityEngine.Random.Range(0, 2) == 1
                                ? ParticleMoveType.ShapeExplode
                                : ParticleMoveType.Diamond;
        var movePath = GetMovePath.GetDiamondMovePath(transform.position, to, type);

        //执行
        Sequence seq = DOTween.Sequence();

        seq.Append(transform.DOPath(movePath.ToArray(), 1.5f, PathType.Linear)
            .SetEase(Ease.OutCubic)
        );

        seq.InsertCallback(.4f, () =>
        {
            gameObject.SetActive(true);
        });

        seq.AppendInterval(.15f);
        seq.OnComplete(() => {
            //销毁对象
            Destroy(gameObject);

            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
