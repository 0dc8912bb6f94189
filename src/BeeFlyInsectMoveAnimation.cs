/*
 * Gives the bee-type insect a hovering idle motion and sets up its walk. BaseMoveAnimation bobs
 * and jiggles the child insect image on each call. HorizontalMoveAnimation passes this object's
 * own RectTransform to the shared walk routine, so the walk moves the whole object while the
 * bobbing moves only the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeeFlyInsectMoveAnimation : InsectMoveAnimation
{

    // Use this for initialization
    void Start()
    {
 
    }

    // 初期化メソッド(オーバーライド)
    public override void InitializeForMoveType()
    {
        moveType = (int)INSECT_MOVE_TYPE.BEE_FLY;
        canWalk = true;
        walkDuration = 8.0f;   // 歩く距離
    }

    // ふわふわ
    protected override void BaseMoveAnimation()
    {
        RectTransform rect = insectImage.GetComponent<RectTransform>();

        // ゆっくり上下
        float newPositionY = GetPingPong2PhaseValue(time, 1.5f, sizeScale * 10.0f, 0.5f, 0.5f);
        rect.localPosition = new Vector2(insectOriginPos.x, insectOriginPos.y + newPositionY);

        // プルプルと微振動
        float newScale = GetPingPong2PhaseValue(time, 0.3f, 0.03f, 0.5f, 0.5f);

        // A negative X mirrors the image when isReverseImage is set, and X grows as Y shrinks; for
        // example, newScale 0.03 gives (1.03, 0.97), or (-1.03, 0.97) when mirrored.
        float newSizeX = (isReverseImage) ? -1.0f - newScale : 1.0f + newScale;
        float newSizeY = 1.0f - newScale;
        rect.localScale = new Vector2(newSizeX, newSizeY);
    }

    protected override void HorizontalMoveAnimation()
    {
        RectTransform rect = GetComponent<RectTransform>();

        WalkHorizontalAnimation(moveType, walkDuration, time, rect, originPos);
    }
}
