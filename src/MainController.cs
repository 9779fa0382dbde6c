/*
 * Hosts the main word-game scene. Initialize subscribes to "enter_level" before initializing the
 * view and entering the level, so the controller receives that event even if the view raises it
 * during entry. The handler stores the level order, the back key returns home, and status is
 * recorded on pause or quit.
 */
using Core.Event;
using UnityEngine;

public class MainController : SceneBaseController<SceneContext>
{
    [SerializeField]
    protected GameView gameView;


    private int currentLevelOrder;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        Reg.EventBus.AddEventListener("enter_level", OnEnterLevel);
        gameView.Init();
        gameView.EnterLevel();
    }

    public override void Dispose()
    {
        gameView.Dispose();
        Reg.EventBus.RemoveEventListener("enter_level", OnEnterLevel);
        base.Dispose();
    }

    private void OnEnterLevel(AppEvent evt)
    {
        currentLevelOrder = evt.GetValue<int>();
    }

    protected override void GoBack()
    {
        SceneNavigator.GoHome();
        UserBehaviorUtil.TrackUserBehavior("main", "back_key", true);
    }

    //UserBehavior main
    private void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus();
        }
    }

}
