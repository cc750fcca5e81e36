using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Marks the exit of a stage. Once the task is started, it checks every frame while the stage is
/// ongoing. First it waits for every generator to be on, then opens the door and sets canWin. After
/// that it ends play when the character comes within winRange.
/// </summary>
public class VictoryPoint : MonoBehaviour {

    #region 公开属性

    #endregion

    #region 系统方法
    protected void Awake () {
        // The door is found by the "Door" tag, so the scene needs an object with that tag.
        door  = GameObject.FindGameObjectWithTag("Door");
        edgeOfScreen = NGUITools.AddMissingComponent<UIEdgeOfScreen>(gameObject);
        edgeOfScreen.iconName = "UI_IconExit";
        // The off-screen exit marker stays hidden until the door opens.
        edgeOfScreen.enabled = false;
    }

	void Start () {
	}
	
	void Update () {
	
	}
    #endregion

    #region 私有/保护 属性
    [SerializeField]
    private GameObject door;
    private UIEdgeOfScreen edgeOfScreen;
    #endregion

    #region 公有/保护 方法

    IEnumerator doTask()
    {
        // The loop ends as soon as the stage stops being ongoing, so startTask must be called
        // again for a new run.
        while (MainSceneController.current.stageStatus == kGameStatus.ongoing) {
            if (canWin) {
                // (4) 可以获胜, 玩家进入传送门

                var characterPos = MainSceneController.current.character.transform.position;
                // Victory needs a distance under 3.0 units. At exactly 3.0 it does not trigger.
                if (Vector3.Distance(characterPos, transform.position) < winRange) {
                    // (a) 角色已经获胜

                    // Stop interact
                    MainSceneController.current.character.setMoving(false);
                    MainSceneController.current.joyStick.setEnable(false);
                    MainSceneController.current.runTap.setEnable(false);
                    CommonUI.createUI<VictoryPanel>();
                }
            }
            else {
                // With no generators at all, this stays true and the door opens on the first
                // frame.
                bool allTurnedOn = true;
                foreach(var e in MainSceneController.current.generators) {
                    if (! e.isTurnedOn()) {
                        allTurnedOn = false;
                        break;
                    }
                }
                if (allTurnedOn) {
                    openDoor();
                    canWin = true;
                }
            }
            yield return 0;
        }
    }
    #endregion

    #region 私有/保护 方法
    private void openDoor()
    {
        door.GetComponentInChildren<Animator>().Play("Open");
        // The first child of the door is shown on open and hidden on close, alongside the
        // animation state.
        door.transform.GetChild(0).gameObject.SetActive(true);
        edgeOfScreen.enabled = true;
    }

    private void closeDoor()
    {
        door.GetComponentInChildren<Animator>().Play("Idle");
        door.transform.GetChild(0).gameObject.SetActive(false);
        edgeOfScreen.enabled = false;
    }

    public bool canWin;
    const float winRange = 3.0f;

    /// <summary>
    /// This returns the point to its locked state: the door closes, the marker hides and generators
    /// must be checked again.
    /// </summary>
    public void reset() {
        canWin = false;
        closeDoor();
    }
    public void startTask() {
        StartCoroutine(doTask());
    }
    #endregion
}
