/*
 * Starts the app once. Start fixes input, screen size and frame rate, installs the platform API,
 * spawns persistent prefabs, and initializes game data and guides. It then bounces the logo in and
 * navigates to the first-launch story or home before fading the background.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SplashController : SceneBaseController<SceneContext>
{
    [SerializeField]
    private RectTransform myTransform;
    [SerializeField]
    private CanvasGroup bg;
    [SerializeField]
    private Image logo;
    [SerializeField]
    private GameObject[] dontDestroyObjects;

    private void Start()
    {
        Input.multiTouchEnabled = false;
        Reg.ScreenSize = myTransform.sizeDelta;
        Application.targetFrameRate = 60;

        Reg.PlatformAPI = new AndroidAPI();
        Reg.PlatformAPI.Initialize();

        if (dontDestroyObjects != null)
        {
            foreach (var prefab in dontDestroyObjects)
            {
                var go = GameObject.Instantiate(prefab);
                go.name = prefab.name;
                DontDestroyOnLoad(go);
            }
        }

        GameData.Init();//必须在这里初始化
        GuideManager.Init();

        // Vector3.forward is (0,0,1), so the logo starts with zero width and height and grows to
        // (1,1,0) over 1.6 s.
        logo.transform.localScale = Vector3.forward;
        Sequence sequence = DOTween.Sequence();
        sequence.Append((logo.transform.DOScale(new Vector3(1, 1, 0), 1.6f)).SetEase(Ease.OutBounce));
        // Navigation fires mid-sequence, before the background fade.
        sequence.AppendCallback(() =>
        {
            OnStartUp();
        });
        sequence.Append(bg.DOFade(0, 0.6f));
    }

    void OnStartUp()
    {
        if (UserStrategy.IsFirstLaunch())//是否第一次进入游戏
        {
            SceneNavigator.GoStoryBg();
        }
        else
        {
            SceneNavigator.GoHome();
        }
    }
   
    protected override void GoBack()
    {
        //do nothing
    }
}
