/*
 * Sets up a pooled decoration for one grid cell. Init stores the cell coordinates, turns the
 * sprite child back on, and chooses the sprite, the object name and the sprite offset by comparing
 * bits 16 to 19 of the cell value with the BitFlags object constants. DeactiveObject hides only
 * the sprite child, and Init re-enables it, so one object can be reused for other cells. If the
 * masked value matches no branch, the sprite stays visible with the sprite and offset it already
 * had.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

#region オブジェクトクラス
// キノコとかフィールドオブジェクト
public class StageObject : PoolObject
{
    public static PoolManager<StageObject> Pool = null;

    public SpriteRenderer SpRenerer = null;
    public Sprite MashroomSp = null;
    public Sprite PoisonMashSp = null;
    public Sprite Plants1Sp = null;
    public Sprite Plants2Sp = null;
    public Sprite Flower1Sp = null;
    public Sprite Flower2Sp = null;
    public Sprite WeedSp = null;
    public Sprite BudSp = null;
    public GameObject MattGo = null;
    
    /// <summary>
    /// Grid coordinates of the cell. They are written only by Init.
    /// </summary>
    public int cx = 0;
    public int cy = 0;

    public void DeactiveObject()
    {
        SpRenerer.gameObject.SetActive( false );
    }
    public void Init( int x, int y, int cellBinary )
    {
        cx = x;
        cy = y;
        SpRenerer.gameObject.SetActive( true );
        // Other bits of the cell are ignored, so the cell's floor or colour bits do not affect
        // which decoration is chosen.
        var nObj = cellBinary & 0x000F0000;
        if ( nObj == BitFlags.BIT_STAGE_OBJECT_MASHROOM )
        {
            gameObject.name = "Mashroom";
            SpRenerer.sprite = MashroomSp;
            // Only x and z change; y keeps the value the sprite child already has.
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.240f;
            pos.z = -0.242f;
            SpRenerer.transform.localPosition = pos;
        }
        else if ( nObj == BitFlags.BIT_STAGE_OBJECT_MASHROOM_POISON )
        {
            gameObject.name = "PoisonMashroom";
            SpRenerer.sprite = PoisonMashSp;
            // The poison mushroom uses the same offset as the plain mushroom.
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.240f;
            pos.z = -0.242f;
            SpRenerer.transform.localPosition = pos;
        }
        else if ( nObj == BitFlags.BIT_STAGE_OBJECT_PLANTS1 )
        {
            gameObject.name = "Plants1";
            SpRenerer.sprite = Plants1Sp;
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.233f;
            pos.z = -0.235f;
            SpRenerer.transform.localPosition = pos;

        }
        else if ( nObj == BitFlags.BIT_STAGE_OBJECT_PLANTS2 )
        {
            gameObject.name = "Plants2";
            SpRenerer.sprite = Plants2Sp;
            // Plants2 has the largest offset of the decorations here.
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.318f;
            pos.z = -0.344f;
            SpRenerer.transform.localPosition = pos;
        }
        else if ( nObj == BitFlags.BIT_STAGE_OBJECT_FLOWER1 )
        {
            gameObject.name = "Flower1";
            SpRenerer.sprite = Flower1Sp;
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.245f;
            pos.z = -0.247f;
            SpRenerer.transform.localPosition = pos;
        }
        else if ( nObj == BitFlags.BIT_STAGE_OBJECT_FLOWER2 )
        {
            gameObject.name = "Flower2";
            SpRenerer.sprite = Flower2Sp;
            // Flower2 shares Flower1's offset.
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.245f;
            pos.z = -0.247f;
            SpRenerer.transform.localPosition = pos;
        }
        else if ( nObj == BitFlags.BIT_STAGE_OBJECT_WEED )
        {
            gameObject.name = "Weed";
            SpRenerer.sprite = WeedSp;
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.225f;
            pos.z = -0.227f;
            SpRenerer.transform.localPosition = pos;
        }
        else if ( nObj == BitFlags.BIT_STAGE_OBJECT_BUD )
        {
            gameObject.name = "Bud";
            SpRenerer.sprite = BudSp;
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.234f;
            pos.z = -0.236f;
            SpRenerer.transform.localPosition = pos;
        }
    }
}
#endregion
