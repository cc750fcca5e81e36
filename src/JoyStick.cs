/*
 * Turns one NGUI touch on the joystick into a camera-relative movement vector for the character.
 * OnPress claims a touch and, depending on Setting.isJoyStickFixed, either starts dragging at once
 * or moves the frame under the finger first. While isEnable, isPress and dragging are all set,
 * Update maps the touch into frame space, clamps it, moves the ball and calls character.move each
 * frame. cancelTouch clears that state and puts frame and ball back at rest.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JoyStick : MonoBehaviour
{
  public Character character;

  public UISprite frame;
  public UISprite ball;

  [SerializeField]
  bool isPress;
  [SerializeField]
  bool dragging;

  [SerializeField]
  bool isEnable;

  Vector3 uiOrigin;
  Vector3 dragPos;

  float dragMax;

  UICamera.MouseOrTouch touch;

  protected void Awake()
  {
    // The drag radius is half the frame's width, so a 200-unit-wide frame gives dragMax 100.
    dragMax = frame.localSize.x / 2f;
  }

  // Use this for initialization
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    if (!isEnable)
    {
      return;
    }
    
    if (!isPress)
      return;
    
    if (!dragging)
      return;

    //得到触摸在UI上的位置
    Vector3 screenPos =
            new Vector3(touch.pos.x, touch.pos.y, UICamera.mainCamera.transform.position.z);
    Vector3 curPos =
            UICamera.mainCamera.ScreenToWorldPoint(screenPos);

    //得到鼠标在人物平面上的UI坐标
    dragPos = this.frame.transform.InverseTransformPoint(curPos);

    // Keeps the ball inside a circle of radius dragMax. With dragMax 100, a drag to (150, 0)
    // becomes (100, 0).
    if (dragPos.magnitude > dragMax)
    {
      dragPos = dragPos.normalized * dragMax;
    }

    ball.transform.localPosition = dragPos;
    
    Vector3 moveVec = Vector3.zero;
    // The cross products give the camera's right and forward directions flattened onto the ground.
    // Stick x and y are divided by dragMax, so each weight lies in [-1, 1]: a full right push adds
    // exactly xVec.
    Vector3 xVec =
            Vector3.Cross(Vector3.up, Camera.main.transform.forward).normalized;
    moveVec += xVec * (dragPos.x / dragMax);
    Vector3 zVec =
            Vector3.Cross(Camera.main.transform.right, Vector3.up).normalized;
    moveVec += zVec * (dragPos.y / dragMax);
    
    if (moveVec != Vector3.zero)
    {
      character.move(moveVec);
    }
  }

  protected void OnDestroy()
  {
  }

  void OnPress(bool val)
  {
    if (!isEnable)
    {
      return;
    }
    
    // Once a touch is held, presses from any other touch are ignored until cancelTouch clears it.
    if (touch != null && touch != UICamera.currentTouch)
    {
      return;
    }
    
    if (val)
    {
      isPress = true;
      touch = UICamera.currentTouch;
      if (Setting.isJoyStickFixed())
      {
        character.setMoving(true);
        dragging = true;
        
      }
      else
      {
        //得到触摸在UI上的位置
        Vector3 screenPos =
        new Vector3(touch.pos.x, touch.pos.y, UICamera.mainCamera.transform.position.z);
        uiOrigin = UICamera.mainCamera.ScreenToWorldPoint(screenPos);
        // The touch point is turned into the joystick's local space, the same space as the frame's
        // localPosition.
        Vector3 offset = this.transform.InverseTransformPoint(new Vector3(uiOrigin.x, uiOrigin.y, 0));
        // A press within dragMax of the frame and not left of or below it only moves the frame
        // under the finger. Any other press starts dragging at once.
        if (offset.x >= frame.transform.localPosition.x 
                            && offset.y >= frame.transform.localPosition.y
                            && Vector3.Distance(frame.transform.localPosition, offset) <= dragMax)
        {
          frame.transform.localPosition = offset;
        }
        else
        {
          character.setMoving(true);
          dragging = true;
            
          Vector3 dir = offset - frame.transform.localPosition;
          // Pulls the frame after a far touch so the finger sits exactly dragMax from it. With the
          // frame at (0, 0), dragMax 100 and a touch at (-250, 0), dir is (-250, 0) and the frame
          // moves to (-150, 0).
          if (dir.magnitude > dragMax)
          {
            frame.transform.localPosition = (offset - dir.normalized * dragMax);
          }
        }
      }
    }
    else
    {
      cancelTouch();
    }
  }

  void OnDragStart()
  {
    if (!isEnable)
    {
      return;
    }
    
    dragging = true;
    character.setMoving(true);
  }

  void resetPos()
  {
    Vector3 origin = MainSceneController.current.runTap.transform.position;
    // The rest position mirrors the run tap's world x, so the two controls sit on opposite sides.
    // z is forced to 0.
    frame.transform.position = new Vector3(-origin.x, origin.y, 0.0f);
    ball.transform.localPosition = Vector3.zero;
  }

  public void setEnable(bool val)
  {
    isEnable = val;
    // Disabling also drops any touch in progress, so the character stops at once instead of
    // keeping its last move.
    if (!val)
    {
      cancelTouch();
    }
  }

  void cancelTouch()
  {
    isPress = false;
    dragging = false;
    touch = null;
    character.setMoving(false);    
    resetPos();
  }
}
