/*
 * Lays out the play-field boundary colliders at startup from the screen size and exposes their
 * world positions and axis-aligned boxes through the static instance. Start sizes and anchors the
 * left, right and top walls, the land strip and the bottom wall, places the grid and boss
 * containers, then calls SetDeadLine(0). The box and position properties are computed on first
 * read and cached, so they must be read after Start; later moves of a wall do not change a cached
 * value. SetDeadLine moves the bottom wall and the deadline marker and hands the marker's world y
 * to GameManager.
 */
namespace TalroDor.BallX {

using Dest.Math;
using UnityEngine;


public class Model_WallController : MonoBehaviour {


/// <summary>
/// Assigned in Awake; if several instances wake, the last one wins.
/// </summary>
public static Model_WallController instance;

[SerializeField]
private BoxCollider2D leftWall;
[SerializeField]
private BoxCollider2D rightWall;
[SerializeField]
private BoxCollider2D bottomWall;
[SerializeField]
private BoxCollider2D topWall;
[SerializeField]
private BoxCollider2D land;
[SerializeField]
private RectTransform gridContainer;
[SerializeField]
private RectTransform m_BossContainer;
[SerializeField]
private RectTransform deadline;

/// <summary>
/// Each _create flag records that its box has been computed; Start clears all four.
/// </summary>
private bool _createFoolrBox = false;
private AAB2 _floorBox = new AAB2();

private bool _createleftWall = false;
private AAB2 _leftWall = new AAB2();

private bool _createRightWall = false;
private AAB2 _rightWall = new AAB2();

private bool _createTopWall = false;
private AAB2 _topWall = new AAB2();


private Vector2 _screen;

/// <summary>
/// Screen width over design width; it scales collider sizes and offsets into the same space as the
/// transform positions, e.g. 1080 over 720 gives 1.5.
/// </summary>
private float _screenScale;

private float _topWallPoint; 

/// <summary>
/// Heights in design units: the top wall thickness, the land strip and the band under the deadline.
/// </summary>
float _topHeight = 100;
float _topHeightPad = 240;
float _landHeight = 120;
float _deadLineHeight = 90;

/// <summary>
/// NaN means not yet read; the first get caches the wall's world x.
/// </summary>
float _leftWallPosition = float.NaN;
public float leftWallPosition
{
    get
    {
        if (float.IsNaN(_leftWallPosition))
        {
            _leftWallPosition = leftWall.transform.position.x;
        }
        return _leftWallPosition;
    }
}

float _rightWallPosition = float.NaN;
public float rightWallPosition { get
    {
        if (float.IsNaN(_rightWallPosition))
        {
            _rightWallPosition = rightWall.transform.position.x;
        }
        return _rightWallPosition;
    }
}

float _topWallPoisition = float.NaN;
public float topWallPosition
{
    get
    {
        if (float.IsNaN(_topWallPoisition))
        {
            _topWallPoisition = topWall.transform.position.y;
            // The top collider has offset -height/2, so it spans y - height to y; subtracting the
            // scaled height gives its lower face.
            _topWallPoisition -= topWall.size.y * 
                (Screen.width * 1f / GameManager.GetInstance().designSize.x);
        }
        return _topWallPoisition;
    }
}

/// <summary>
/// 设置DeadLine的高度
/// </summary>
/// <param name="y">Y.</param>
public void SetDeadLine(float y){
    // Clamped to land plus deadline heights, 120 + 90 = 210, so the SetDeadLine(0) call from Start
    // places it at 210.
    if (y < _landHeight + _deadLineHeight) {
        y = _landHeight + _deadLineHeight;
    }
    bottomWall.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (_screen.x * 0.5f, y);
    // The marker copies the bottom wall's local position after the move.
    deadline.anchoredPosition = new Vector2(bottomWall.transform.localPosition.x,bottomWall.transform.localPosition.y);
    GameManager.GetInstance ().mDeadLine =  deadline.transform.position.y;
}

public float floorY {
    get {
        return bottomWall.transform.position.y;
    }
}

	/// <summary>
    /// 底部地板碰撞盒
    /// </summary>
    /// <value>The floor box.</value>
public AAB2 floorBox
{
        get {
            // Computed once until Start resets the flag; a later SetDeadLine move does not update
            // a box already read.
            if (!_createFoolrBox) {
                _createFoolrBox = true;

                Vector3 center = bottomWall.transform.position;

                // Min and max are the world center plus the scaled offset, minus or plus half the
                // scaled size; e.g. size 100, offset -50 and scale 1.5 span center -150 to center
                // on that axis.
                Vector3 min = new Vector3 (center.x + (-0.5f * bottomWall.size.x * _screenScale) + bottomWall.offset.x * _screenScale, center.y + (-0.5f * bottomWall.size.y * _screenScale) + bottomWall.offset.y * _screenScale, 0);
                Vector3 max = new Vector3 (center.x + (0.5f* bottomWall.size.x * _screenScale) + bottomWall.offset.x * _screenScale, center.y + (0.5f* bottomWall.size.y * _screenScale) + bottomWall.offset.y * _screenScale, 0);

                _floorBox = AAB2.CreateFromTwoPoints (min, max);
            }
            return _floorBox;
        }
 }

	/// <summary>
    /// 左碰撞盒
    /// </summary>
    /// <value>The left wall box.</value>
public AAB2 leftWallBox
    {
        get
        {
            if (!_createleftWall)
            {
                _createleftWall = true;

                Vector3 center = leftWall.transform.position;

                Vector3 min = new Vector3(center.x + (-0.5f * leftWall.size.x * _screenScale) + leftWall.offset.x * _screenScale, center.y + (-0.5f * leftWall.size.y * _screenScale) + leftWall.offset.y * _screenScale, 0);
                Vector3 max = new Vector3(center.x + (0.5f * leftWall.size.x * _screenScale) + leftWall.offset.x * _screenScale, center.y + (0.5f * leftWall.size.y * _screenScale) + leftWall.offset.y * _screenScale, 0);

                _leftWall = AAB2.CreateFromTwoPoints(min, max);
            }
            return _leftWall;
        }
}

	/// <summary>
    /// 右碰撞盒
    /// </summary>
    /// <value>The right wall box.</value>
public AAB2 rightWallBox
    {
        get
        {
            if (!_createRightWall)
            {
                _createRightWall = true;

                Vector3 center = rightWall.transform.position;

                Vector3 min = new Vector3(center.x + (-0.5f * rightWall.size.x * _screenScale) + rightWall.offset.x * _screenScale, center.y + (-0.5f * rightWall.size.y * _screenScale) + rightWall.offset.y * _screenScale, 0);
                Vector3 max = new Vector3(center.x + (0.5f * rightWall.size.x * _screenScale) + rightWall.offset.x * _screenScale, center.y + (0.5f * rightWall.size.y * _screenScale) + rightWall.offset.y * _screenScale, 0);

                _rightWall = AAB2.CreateFromTwoPoints(min, max);
            }
            return _rightWall;
        }
}

	/// <summary>
    /// 上碰撞盒
    /// </summary>
    /// <value>The top wall box.</value>
public AAB2 topWallBox
{
        get
        {
            if (!_createTopWall)
            {
                _createTopWall = true;

                Vector3 center = topWall.transform.position;

                Vector3 min = new Vector3(center.x + (-0.5f * topWall.size.x * _screenScale) + topWall.offset.x * _screenScale, center.y + (-0.5f* topWall.size.y * _screenScale) + topWall.offset.y * _screenScale, 0);
                Vector3 max = new Vector3(center.x + (0.5f * topWall.size.x * _screenScale) + topWall.offset.x * _screenScale, center.y + (0.5f * topWall.size.y * _screenScale) + topWall.offset.y * _screenScale, 0);

                _topWall = AAB2.CreateFromTwoPoints(min, max);
            }
            return _topWall;
        }
 }

	/// <summary>
    /// 上盒子Y轴的位置
    /// </summary>
    /// <value>The top wall point.</value>
public float topWallPoint
{
        get
        {
            // Zero or less counts as unset, since the field starts at 0; the value is the top wall
            // y minus 100 scaled design units.
            if(_topWallPoint <= 0)
            {
                _topWallPoint = topWall.transform.position.y -
                    _topHeight * _screenScale;
            }
            return _topWallPoint;
        }
}

void Start()
{
    _landHeight = 120;
    _deadLineHeight = 90;
    // The getters multiply by this, so a getter read before Start gets 0 here and caches a
    // zero-size box.
    _screenScale = Screen.width*1f / GameManager.GetInstance ().designSize.x;
    _createFoolrBox = false;
    _createRightWall = false;
    _createleftWall = false;
    _createTopWall = false;
    _screen = Util.GetScreenSize();
    //左右是适配的，取上或者取下都一样
    SetVertical(leftWall,true);
    SetVertical(rightWall,false);
    SetHorizontal(topWall,true);
    // The land strip is centered at the bottom, 1.2 screen widths wide and offset up by half its
    // height, so it spans y 0 to 120.
    land.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(_screen.x * 0.5f,0);
    land.size = new Vector2(_screen.x * 1.2f,_landHeight);
    land.offset = new Vector2(0,0.5f * _landHeight);
    bottomWall.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (_screen.x * 0.5f, 0);
    // The bottom wall is two screen widths wide and offset down by half its height, so it fills 90
    // units under its anchor.
    bottomWall.size = new Vector2 (_screen.x * 2, _deadLineHeight);
    bottomWall.offset = new Vector2 (0, -0.5f * _deadLineHeight);
    // Both containers sit 350 units below the top of the screen.
    gridContainer.anchoredPosition = new Vector2 (0,_screen.y - 350);
    m_BossContainer.anchoredPosition = new Vector2 (0,_screen.y - 350);
    SetDeadLine (0);
}

private void SetHorizontal (BoxCollider2D collider,bool top){
    // Anchored at the horizontal center, at the top or bottom edge; the offset moves the box
    // inward, so the top box spans from the edge down 100 units.
    Vector2 anchoredPostion = new Vector2 (_screen.x * 0.5f, _screen.y);
    if (!top) {
        anchoredPostion.y = 0;
    }
    collider.transform.GetComponent<RectTransform> ().anchoredPosition = anchoredPostion;
    float width = _screen.x * 1.2f;
    float height = _topHeight;
    float offsetY;
    if (top) {
        offsetY = -0.5f * height;
    } else {
        offsetY = 0.5f * height;
    }
    collider.size = new Vector2 (width, height);
    collider.offset = new Vector2 (0, offsetY);

}


/// <summary>
/// The left wall is anchored at x = sideDistance and the right at the screen width; each is 100
/// wide and 1.2 screen heights tall. Offsets push it outward (left spans x - 100 to x, right x to x
/// + 100) and up by half the screen height, covering -0.1 to 1.1 screen heights.
/// </summary>
private void SetVertical(BoxCollider2D collider,bool left){
    Vector2 anchoredPostion = Vector2.zero;
    if (!left) {
        anchoredPostion.x = _screen.x;
    } else {
        anchoredPostion.x = anchoredPostion.x + GameManager.GetInstance().sideDistance;
    }
    collider.transform.GetComponent<RectTransform> ().anchoredPosition = anchoredPostion;
    float width = 100;
    float height = _screen.y * 1.2f;
    float offsetX;
    if (left) {
        offsetX = -0.5f * width;
    } else {
        offsetX = 0.5f * width;
    }
    collider.size = new Vector2 (width, height);
    collider.offset = new Vector2 (offsetX, _screen.y * 0.5f);

}
void Awake()
{
    instance = this;
}
}
}
