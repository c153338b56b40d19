/*
 * Controls the ring creation effect. SetRingSprite puts the jewel sprite on both the jewel and
 * flash renderers and the ring sprite on the ring, PlayAnimation starts the CreateRing state, and
 * the end of the hide animation calls the registered callback with 0.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class CreateRingMovieCtrl : EffCtrl
{
    [SerializeField]
    private SpriteRenderer imgRing;
    [SerializeField]
    private SpriteRenderer imgJewel;
    [SerializeField]
    private SpriteRenderer imgJewelFlush;

    private readonly int HashIDCreate = Animator.StringToHash("CreateRing");

    // リングとジュエルの画像をセット
    public void SetRingSprite(Sprite jewelSprite, Sprite ringSprite)
    {
        imgJewel.sprite = jewelSprite;
        imgJewelFlush.sprite = jewelSprite;
        imgRing.sprite = ringSprite;
    }

    public override void PlayAnimation()
    {
        animator.Play(HashIDCreate);
    }

    // アニメ終了時処理
    protected override void FinishHideAnimProcess()
    {
        if (PopUpActCallBack != null)
        {
            // 0 is the only value this effect reports.
            PopUpActCallBack(0);
        }
    }
}
