/*
 * Runs one stage from load to game over, using the static current as a shared handle. Start first
 * runs the fader's first step, then additively loads the stage scene. Next it finds the tagged
 * spawn and victory objects, creates the two rabbits and resets the stats, then runs the second
 * fade step and calls gameStart. gameStart starts the timer and combo coroutines, the spawners and
 * the rabbits. gameOver stops all of them and destroys what they spawned. addScore drives the
 * score, combo and high-combo counters, and the combo coroutine resets the combo after 3 seconds
 * without a kill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FoW;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainSceneController : MonoBehaviour
{
  public static MainSceneController current;
  
  public ThirdPersonCamera gameCamera;
  public Character character;
  public MainSceneFader fader;
  public VictoryPoint vp;
  public SupplyRabbit sr;
  public MeteorRabbit mr;
  public GameObject enemyNode;
  public GameObject supplyNode;

  public List<EnemyPoint> enemyPoints = new List<EnemyPoint>();

  public List<Generator> generators = new List<Generator>();

  public int gameTime = 0;
  public int score = 0;
  public int combo = 0;
  public int highCombo = 0;
  public int totalKill = 0;
  public int enemyNumMax = 0;
  public int damageTaken = 0;
  public float comboTime = 0.0f;

  public bool isNightStage = false;
  public bool isGaming = false;
  public bool alreadyRevive = false;

  public kGameStatus stageStatus = kGameStatus.ready;

  [Header("UI stuff")]
  public JoyStick joyStick;
  public RunTap runTap;
  public InventoryPanel inventoryPanel;
  public UIProgressBar hpBar;
  public UILabel timeLabel;
  public UILabel scoreLabel;
  public UILabel comboLabel;
  public GameObject comboNode;

  Coroutine gameTimeTask = null;
  Coroutine comboTimeTask = null;
  Coroutine showComboTask = null;

  public Texture2D screenShot;

  protected void Awake()
  {
    current = this;
  }

  IEnumerator Start()
  {
    // The tag lookups below run only after loadStageTask finishes, because the stage's tagged
    // objects exist only once the additive scene is loaded.
    yield return StartCoroutine(fader.fadeInTask1());

    yield return StartCoroutine(loadStageTask());

    //读取怪物出生点
    //读取胜利点
    //场景奔跑兔
    //战斗兔
    //关卡怪物数量
    //准备一局比赛
    //游戏状态为准备状态
    loadEnemyPoints();
    loadVictoryPoint();
    createSupplyRabit();
    createMeteorRabit();
    // Integer division rounds down. Stage level 3 gives 15 + 5*4/2 = 25, and level 2 gives 15 +
    // 15/2 = 22.
    this.enemyNumMax = 15 + 5 * (UserData.current.stageLevel+1) / 2;
    prepareNewGame();
    stageStatus = kGameStatus.ready;

    yield return 0;

    yield return StartCoroutine(fader.fadeInTask2());
    
    //游戏开始
    gameStart();
  }

  void Update()
  {
  }

  protected void OnDestroy()
  {
    MainSceneController.current = null;
    MonoBehaviour.Destroy(this.screenShot);
  }
  void loadEnemyPoints()
  {
    GameObject[] pointNodes = 
      GameObject.FindGameObjectsWithTag("EnemyPoint");
    foreach (GameObject pointNode in pointNodes)
    {
      EnemyPoint point = pointNode.GetComponent<EnemyPoint>();
      if (point != null)
      {
        point.sceneController = this;
        enemyPoints.Add(point);
      }
    }
  }
  void loadVictoryPoint()
  {
    GameObject pVictoryNode = 
      GameObject.FindGameObjectWithTag("VictoryPoint");
    if (pVictoryNode != null)
    {
      // The VictoryPoint component is added at runtime to the tagged object. If no object has that
      // tag, vp keeps its Inspector value.
      this.vp = pVictoryNode.AddComponent<VictoryPoint>();
    }
  }

  void loadGenerators()
  {
    GameObject[] generatorNodes = 
      GameObject.FindGameObjectsWithTag("Generator");
    
    List<GameObject> generatorNodeCandidates = 
      new List<GameObject>(generatorNodes);

    // Picks up to three distinct tagged nodes at random. Each pick is removed from the candidate
    // list, so none is chosen twice. With five tagged nodes, three get a Generator; with two, both
    // do.
    int generatorNumMax = 
      Mathf.Min(generatorNodeCandidates.Count, 3);
    for (int i = 0; i < generatorNumMax; i++)
    {
      int random = UnityEngine.Random.Range(0, generatorNodeCandidates.Count);
      GameObject generatorNode = 
        generatorNodeCandidates[random];
      Generator generator = 
        NGUITools.AddMissingComponent<Generator>(generatorNode);
      generators.Add(generator);
      generatorNodeCandidates.Remove(generatorNode);
    }    
  }

  IEnumerator loadStageTask()
  {
    string sceneName = string.Empty;
    kStageId stageId = (kStageId)UserData.current.stageInUse;
    switch (stageId)
    {
      case kStageId.guide:
        sceneName = string.Format("Stage_{0}", UserData.current.stageInUse);
        gameObject.AddComponent<GuideStage>();
        break;
      case kStageId.coin:
        sceneName = string.Format("Stage_{0}", UserData.current.stageInUse);
        break;
      default:
        // Normal stages cycle through four scene variants. Stage level 1 gives variant 1, level 4
        // gives 4 and level 5 wraps to 1. Because C# remainders keep the sign, level 0 gives 1 +
        // (-1) = 0.
        int sceneVariant = 1 + (UserData.current.stageLevel - 1) % 4;
        sceneName = string.Format("Stage_{0}", UserData.current.stageInUse + sceneVariant);
        break;             
    }
    
    yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
    
    Scene scene = SceneManager.GetSceneByName(sceneName);
    SceneManager.SetActiveScene(scene);

    FoW.FogOfWar foW = gameCamera.GetComponent<FoW.FogOfWar>();
    if (foW != null)
    {
      // A stage counts as a night stage only if its scene holds an object named IsNightStage. That
      // flag also decides, in prepareNewGame, whether the character gets a FogOfWarUnit.
      if (GameObject.Find("IsNightStage") != null)
      {
        this.isNightStage = true;
        foW.enabled = true;
      }
      else
      {
        this.isNightStage = false;
        foW.enabled = false;
      }
    }
  }
    
  IEnumerator doGameTimeTask()
  {
    TimeSpan ts;
    while (this.isGaming)
    {
      ts = new TimeSpan(0, 0, this.gameTime);
      // The label is drawn before the one-second wait, so it starts at 00:00. A gameTime of 75
      // shows as 01:15.
      this.timeLabel.text = string.Format("{0:d2}:{1:d2}", (int)ts.TotalMinutes, ts.Seconds);
      yield return new WaitForSeconds(1.0f);
      this.gameTime++;
      if (this.gameTime == 5)
      {//测试截屏
        this.StartCoroutine(captureScreenShot());        
      }
    }
  }
  
  /// <summary>
  /// Runs every frame while isGaming. It counts comboTime down and, roughly once per second,
  /// measures how much combo grew since the last check.
  /// </summary>
  IEnumerator doComboTimeTask()
  {
    float timeDelta = 0.0f;
    int lastCombo = 0;
    int curCombo = 0;
    int hCombo = 10;
    while (this.isGaming)
    {
      yield return 0;
      if (comboTime > 0.0f)
      {
        this.comboTime -= Time.deltaTime;
        timeDelta += Time.deltaTime;
        if (timeDelta > 1.0f)
        {//最近一次连击间隔1s，则判定输出连击内容
          curCombo = this.combo;
          // A screenshot is taken only when more than hCombo kills landed in one window. The
          // threshold starts at 10 and rises to each new record, so 12 kills triggers it and a
          // later 11 does not.
          if (curCombo-lastCombo > hCombo)
          {//最近一次输出的大小超过了当前最大连击，则截屏
            this.StartCoroutine(captureScreenShot());
            hCombo = curCombo - lastCombo;
          }
          timeDelta = 0.0f;
          lastCombo = this.combo;
        }
      }
      else
      {
        // Once the 3-second window from addScore runs out, the combo drops to 0 and the window
        // counters start over.
        this.combo = 0;
        timeDelta = 0.0f;
        lastCombo = 0;
        curCombo = 0;
      }
    }
  }
  
  public void prepareNewGame()
  {
    this.score = 0;
    this.scoreLabel.text = this.score.ToString();
    this.gameTime = 0;
    this.totalKill = 0;
    this.damageTaken = 0;
    this.alreadyRevive = false;
    this.inventoryPanel.resetInterval();
    this.character.refill(1f);
    this.character.gameObject.transform.position = new Vector3(0, 0, 0);
    this.character.ctrl.Move(new Vector3(0, -0.1f, 0));
    if (this.isNightStage)
    {
      FogOfWarUnit characterViewer = 
        this.character.gameObject.AddComponent<FogOfWarUnit>();
      characterViewer.offset.x = 0.0f;
      characterViewer.offset.y = 0.0f;
      
      characterViewer.radius = 7.0f;
      characterViewer.angle = 360.0f;
    }

    this.loadGenerators();
    this.vp.reset();

    AudioPlayer.current.playMusic("GameBgm");
  }
  
  public void gameStart()
  {
    this.isGaming = true;
    stageStatus = kGameStatus.ongoing;
    this.joyStick.setEnable(true);
    this.runTap.setEnable(true);
    this.runTap.leftTime = this.runTap.totalTime;
    this.vp.startTask();
    
    // Any running timer coroutine is stopped before a new one starts, so calling gameStart again
    // never leaves two loops ticking gameTime.
    if (this.gameTimeTask != null)
    {
      StopCoroutine(this.gameTimeTask);
    }

    this.gameTimeTask = this.StartCoroutine(this.doGameTimeTask());

    if (this.comboTimeTask != null)
    {
      StopCoroutine(this.comboTimeTask);
    }
    
    this.comboTimeTask = this.StartCoroutine(this.doComboTimeTask());
    
    foreach (EnemyPoint point in this.enemyPoints)
    {
      point.startSpawn();
    }
    this.sr.startSupply();
    this.mr.startMeteor();

    // The event id joins the event name, stage and level with underscores, for example name_3_2
    // for stage 3, level 2.
    string event_id = 
      string.Format("{0}_{1}_{2}", TrackEventName.startStage, 
                    UserData.current.stageInUse,
                    UserData.current.stageLevel);
    ReYunSDKController.current.trackEvent(event_id);
  }

  public void gameOver()
  {
    //加这个判断是因为奔跑兔碰到角色和计时器走完同时触发了游戏结束
    //启动了两次停止游戏进程
    if (!isGaming)
    {
      return;
    }
    this.isGaming = false;

    if (this.gameTimeTask != null)
    {
      StopCoroutine(this.gameTimeTask);
    }
    if (this.comboTimeTask != null)
    {
      StopCoroutine(this.comboTimeTask);
    }

    foreach (EnemyPoint point in this.enemyPoints)
    {
      point.stopSpawn();
    }
    // Stopping the spawners alone would leave their enemies alive, so every child under enemyNode
    // is destroyed too.
    NGUITools.DestroyChildren(enemyNode.transform);

    this.sr.stopSupply();
    NGUITools.DestroyChildren(supplyNode.transform);

    this.mr.stopMeteor();
    // Each Generator component is destroyed along with its children, and the list is cleared. The
    // next loadGenerators can then pick a new random set.
    foreach (Generator generator in this.generators)
    {
      NGUITools.DestroyChildren(generator.transform);
      MonoBehaviour.Destroy(generator);
    }
    this.generators.Clear();
  }
  
  public void addScore(int deltaScore)
  {
    this.score += deltaScore;
    this.scoreLabel.text = this.score.ToString();
    this.totalKill++;
    this.combo++;
    // The effect plays on every tenth combo. The sound index is combo/10 clamped to 1..8, so combo
    // 30 plays Combo_3 and combo 90 plays Combo_8.
    if (this.combo >= 0 && this.combo%10 == 0)
    {
      character.showComboEmotion();
      string sound = string.Format("Combo_{0}", Mathf.Clamp(combo / 10, 1, 8));
      AudioPlayer.current.playSound(sound, 1.0f);
    }
      
    // Each kill resets the window to 3 seconds. doComboTimeTask counts it down and zeroes the
    // combo when it runs out.
    this.comboTime = 3.0f;
    if (this.combo > 1)
    {
      // Restarting the display coroutine makes the 3-second hide timer count from the newest kill,
      // not from an earlier one.
      if (this.showComboTask != null)
      {
        StopCoroutine(this.showComboTask);
      }
      this.showComboTask = this.StartCoroutine(this.doShowComboTask());
    }
    if (this.combo > this.highCombo)
    {
      this.highCombo = this.combo;
    }
  }

  IEnumerator doShowComboTask()
  {      
    this.comboNode.SetActive(true);
    this.comboLabel.text = this.combo.ToString();
    TweenScale tweenScale = this.comboNode.GetComponent<TweenScale>();
    if (tweenScale != null)
    {
      tweenScale.enabled = true;
      tweenScale.ResetToBeginning();
      tweenScale.PlayForward();
    }
    yield return new WaitForSeconds(3.0f);
    this.comboNode.SetActive(false);
  }
  
  void createSupplyRabit()
  {
    GameObject pRes = 
      Resources.Load("Prefab/SupplyRabbit") as GameObject;
    if (null == pRes)
    { 
      return; 
    }
    GameObject pSupply = GameObject.Instantiate(pRes);
    // The rabbit spawns at the character's position at that moment, before prepareNewGame moves
    // the character to the origin.
    pSupply.transform.position = this.character.transform.position;
    this.sr = pSupply.GetComponent<SupplyRabbit>();
  }
  
  void createMeteorRabit()
  {
    GameObject pRes = 
      Resources.Load("Prefab/MeteorRabbit") as GameObject;
    if (null == pRes)
    { 
      return; 
    }
    GameObject pMeteor = GameObject.Instantiate(pRes);
    pMeteor.transform.position = this.character.transform.position;
    this.mr = pMeteor.GetComponent<MeteorRabbit>();
  }
  
  IEnumerator captureScreenShot()
  {
    // The texture is created once at the first capture's screen size, reused by later captures and
    // destroyed in OnDestroy.
    if (null == this.screenShot)
    {
      this.screenShot = 
        new Texture2D(Screen.width, Screen.height);
    }
    // ReadPixels runs after WaitForEndOfFrame so it copies the fully rendered frame.
    yield return new WaitForEndOfFrame();
    
    this.screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    this.screenShot.Apply();
  }
}
