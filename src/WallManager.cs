/*
 * Fits four walls around an area marked by UI anchors. Each anchor position is converted to world
 * coordinates and stored as an edge. The walls are then scaled and placed just outside those
 * edges, and the paddle and block origin are moved relative to the vertical center.
 * AdjustWallPosition is exposed as an inspector button. Width, Height and the centers are derived
 * from the four stored edges, so they reflect the anchors only after AdjustWallPosition has run.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class WallManager : MonoBehaviour
{
    [SerializeField]
    Transform _leftWall;
    [SerializeField]
    Transform _rightWall;
    [SerializeField]
    Transform _topWall;
    [SerializeField]
    Transform _bottomWall;
    [SerializeField]
    Transform _paddle;
    [SerializeField]
    Transform _blockCenter;
    //UI Anchor. 
    //UIの四隅に配置したアンカーからワールド座標へ変換する
    [SerializeField]
    RectTransform _anchorLeft;
    [SerializeField]
    RectTransform _anchorRight;
    [SerializeField]
    RectTransform _anchorTop;
    [SerializeField]
    RectTransform _anchorBottom;
    //Wall
    [SerializeField]
    float _wallWidth = 0.1f;

    [ShowInInspector]
    public float Left { get; private set; }  
    [ShowInInspector]
    public float Right { get; private set; }    
    [ShowInInspector]
    public float Top { get; private set; }    
    [ShowInInspector]
    public float Bottom { get; private set; }
    [ShowInInspector]
    public float Width => Right - Left;
    [ShowInInspector]
    public float Height => Top - Bottom;

    /// <summary>
    /// This equals (Top + Bottom) / 2, the midpoint used for the side walls and the block center.
    /// </summary>
    [ShowInInspector]
    public float VCenter => Bottom + Height / 2f;
    [ShowInInspector]
    public float HCenter => Left + Width / 2f;


    [Button("Adjust", ButtonSizes.Small)]
    public void AdjustWallPosition()
    {
        // Only x is taken from the left and right anchors, and only y from the top and bottom
        // anchors.
        Left = getUGuiWorldPos(_anchorLeft).x;
        Right = getUGuiWorldPos(_anchorRight).x;
        Top = getUGuiWorldPos(_anchorTop).y;
        Bottom = getUGuiWorldPos(_anchorBottom).y;

        // Each wall is lengthened by two wall widths so it also covers the corners. For example,
        // with Height 10 and width 0.1, the side walls get a scale of 0.1 by 10.2.
        Vector3 vertical = new Vector3(_wallWidth, Height + _wallWidth * 2f, 1f);
        Vector3 horizontal = new Vector3(Width + _wallWidth * 2f, _wallWidth, 1f);

        _leftWall.localScale = vertical;
        _rightWall.localScale = vertical;
        _topWall.localScale = horizontal;
        _bottomWall.localScale = horizontal;

        //中央寄せ
        _leftWall.position = new Vector3(Left - _wallWidth / 2f, VCenter, 0);
        // Each wall center sits half a wall width outside its edge, so its inner face lies exactly
        // on Left, Right, Top or Bottom.
        _rightWall.position = new Vector3(Right + _wallWidth / 2f, VCenter, 0);
        _topWall.position = new Vector3(HCenter, Top + _wallWidth / 2f, 0);
        _bottomWall.position = new Vector3(HCenter, Bottom - _wallWidth / 2f, 0);

        //Paddle
        _paddle.position = new Vector3(0, VCenter - Height / 2.5f, 0);
        //Block
        _blockCenter.position = new Vector3(0, VCenter, 0);
    }

    /// <summary>
    /// Projects the anchor's world position to a screen point with the main camera, then casts that
    /// point back onto the anchor's rectangle plane to get a world point.
    /// </summary>
    static Vector3 getUGuiWorldPos(RectTransform rect)
    {
        Vector2 point = RectTransformUtility.WorldToScreenPoint(Camera.main, rect.position);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, point, Camera.main, out var result);
        return result;
    }
}
