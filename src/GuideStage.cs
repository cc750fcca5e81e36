/*
 * Drives the tutorial stage. Update watches the controller's stage status and acts once per
 * change: it starts the guide sequence when play begins, stops it on failure and saves guide
 * completion on victory. The sequence halts enemy spawning and supply, then runs its steps
 * strictly in order. Each step shows a GuidePanel once its condition is met, and some steps
 * re-enable a halted system for the player to try.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuideStage : MonoBehaviour
{
    MainSceneController ctrl;
    /// <summary>
    /// Holds the last status seen, so each transition is handled once rather than on every frame.
    /// </summary>
    kGameStatus stageStatusBuf = kGameStatus.ready;

	protected void Awake () {
        ctrl = MainSceneController.current;
	}

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		if(ctrl.stageStatus != stageStatusBuf)
        {
            switch (ctrl.stageStatus)
            {
                case kGameStatus.ongoing:
                    
                    StartCoroutine(doGuideTask());

                    break;
                case kGameStatus.failed:
                    StopAllCoroutines();


                    break;
                case kGameStatus.victory:
                    
                    Guider.current.flag.completeGuide = true;
                    Guider.current.serialize();

                    break;
            }
            stageStatusBuf = ctrl.stageStatus;
        }
	}

    IEnumerator doGuideTask()
    {
        foreach(var enemyPoint in ctrl.enemyPoints)
        {
            enemyPoint.stopSpawn();
        }
        ctrl.sr.stopSupply();

        // Each step finishes before the next one starts. A GuidePanel sets the time scale to zero,
        // so the WaitForSeconds delays in later steps do not count down while it is open.
        yield return StartCoroutine(doJoyStickTask());

        yield return StartCoroutine(doGeneratorTask());

        yield return StartCoroutine(doEnemyTask());

        yield return StartCoroutine(doSupplyTask());

        yield return StartCoroutine(doDoorTask());
    }

    IEnumerator doJoyStickTask()
    {
        yield return new WaitForSeconds(1.0f);
        CommonUI.createUI<GuidePanel>("GuidePanel_JoyStick");   
    }

    IEnumerator doGeneratorTask()
    {
        
        bool found = false;
        // Polls once per frame until the character is within range of any generator.
        while (!found)
        {
            foreach (var generator in ctrl.generators)
            {
                if (generator.isCharacterInRange())
                {
                    found = true;
                    break;
                }
            }

            yield return 0;
        }


        CommonUI.createUI<GuidePanel>("GuidePanel_Generator");

    }

    IEnumerator doEnemyTask()
    {
        foreach (var enemyPoint in ctrl.enemyPoints)
        {
            enemyPoint.startSpawn();
        }

        yield return new WaitForSeconds(2f);

        CommonUI.createUI<GuidePanel>("GuidePanel_Enemy");
    }

    IEnumerator doSupplyTask()
    {
        ctrl.sr.startSupply();

        yield return new WaitForSeconds(8f);

        CommonUI.createUI<GuidePanel>("GuidePanel_Supply");
    }

    IEnumerator doDoorTask()
    {
        yield return new WaitUntil(() => { return ctrl.vp.canWin; });

        CommonUI.createUI<GuidePanel>("GuidePanel_Door");
    }
}
