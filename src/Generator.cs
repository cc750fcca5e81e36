/*
 * Models a generator that is repaired by standing near it. While play is active and it is not yet
 * on, time spent within range accumulates on a floating progress bar, and once elapsed reaches
 * duration it counts as turned on. Awake sets range and duration from the stage level and the
 * character's mechanic value. Start builds the effects, the off-screen indicator and the bar, and
 * Update switches them each frame from isTurnedOn and isCharacterInRange.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    public float range;
    public float duration;
    public float elapsed;

    public UIProgressBar progressBar;

    GameObject turnedOnEffect;
    GameObject rangeEffect;
    GameObject fixingEffect;
    GameObject finishFixEffect;

    UIEdgeOfScreen edgeOfScreen;

    MainSceneController ctrl;

    protected void Awake()
    {
        ctrl = MainSceneController.current;

        range = 5f;

        // When stageLevel is an integer, duration grows by 3 for every 3 levels and then shrinks
        // by the mechanic value as a percentage. For example, level 7 gives 10 + 6 = 16, and
        // mechanic 20 scales that by 0.8 to 12.8 seconds.
        duration = 10 + UserData.current.stageLevel / 3 * 3;

        duration *= (1-ctrl.character.getMechanic()*0.01f);
    }
    // Use this for initialization
    void Start()
    {
        var prefab = CommonUI.loadPrefabFromAssetBundle("Buildings", "400070");
        if (null == prefab)
        {
            return;
        }
        

        var obj = Instantiate(prefab);
        CommonUI.addChild(gameObject, obj);

        // The effect prefab's first four children must be, in order, the on, range, fixing and
        // finished effects.
        turnedOnEffect = obj.transform.GetChild(0).gameObject;
        rangeEffect = obj.transform.GetChild(1).gameObject;
        fixingEffect = obj.transform.GetChild(2).gameObject;
        finishFixEffect = obj.transform.GetChild(3).gameObject;
        
        edgeOfScreen = NGUITools.AddMissingComponent<UIEdgeOfScreen>(gameObject);
        edgeOfScreen.iconName = "UI_IconEle";

        var placeholder = new GameObject("placeholder");
        CommonUI.addChild(obj, placeholder);
        // The progress bar follows an empty object 5 units above the model rather than the
        // generator's own origin.
        placeholder.transform.localPosition = new Vector3(0f, 5f, 0f);

        progressBar = CommonUI.createUI<UIProgressBar>("GeneratorProgress");
        CommonUI.uiFollowObj(progressBar.gameObject, placeholder);

    }

    // Update is called once per frame
    void Update()
    {
        if(!MainSceneController.current.isGaming)
        {
            return;
        }


        if (isTurnedOn())
        {
            turnedOnEffect.SetActive(true);
            rangeEffect.SetActive(false);
            fixingEffect.SetActive(false);

            edgeOfScreen.enabled = false;
            progressBar.gameObject.SetActive(false);
        }
        else
        {
            turnedOnEffect.SetActive(false);
            rangeEffect.SetActive(true);

            edgeOfScreen.enabled = true;

            
            if (isCharacterInRange())
            {
                fixingEffect.SetActive(true);

                // Progress is kept when the character walks away, so repair resumes where it
                // stopped.
                elapsed += Time.deltaTime;

                progressBar.transform.localScale = new Vector3(1f, 1f, 1f);

                progressBar.value = elapsed / duration;

                // This branch runs only while the generator is not yet on, so the sound plays in
                // the single frame where elapsed first reaches duration. The next frame takes the
                // turned-on branch instead.
                if (elapsed >= duration)
                {
                    AudioPlayer.current.playSound("GeneratorOn", 0.3f);
                    finishFixEffect.SetActive(true);
                }
            }
            else
            {
                progressBar.transform.localScale = Vector3.zero;
                fixingEffect.SetActive(false);
            }
        }
    }

    protected void OnDestroy()
    {
        if(progressBar != null)
        {
            Destroy(progressBar.gameObject);
        }

        if(edgeOfScreen != null)
        {
            Destroy(edgeOfScreen);
        }
    }

    public bool isCharacterInRange()
    {
        var character = MainSceneController.current.character;
        var charPos = character.transform.position;

        var distance = Vector3.Distance(charPos, transform.position);
        if(distance < range)
        {
            return true;
        }
        return false;
    }

    public bool isTurnedOn()
    {
        return (elapsed >= duration);
    }
}
