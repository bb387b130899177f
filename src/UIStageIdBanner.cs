/*
 * Fills a banner for the selected stage with a one-based label, up to three stars from the stored
 * score, and a base colour taken from the stage state bits. The stars and the unlock icon are all
 * hidden first, then shown according to the score. An unlocked stage that is cleared gets the
 * cleared colour. One that is only playable gets the playable colour, loses its stars and shows
 * the unlock icon.
 */
using UnityEngine;
using UnityEngine.UI;

using MoreMountains.Tools;

public class UIStageIdBanner : MonoBehaviour
{

    public Image StarImage1;
    public Image StarImage2;
    public Image StarImage3;

    public Text StageIdLabel;

    public Image UnLockIcon;

    public Image BaseImage;

    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void SetStageId()
    {
        int id = DataManager.Instance.GetSelectedStageId();
        // Stage ids are zero-based, so id 0 shows as "Stage 1".
        StageIdLabel.text = "Stage " + (id + 1).ToString();

        int scoreCell = StageDataManager.GetStageScoreCell(id);

        UnLockIcon.gameObject.SetActive(false);
        StarImage1.gameObject.SetActive(false);
        StarImage2.gameObject.SetActive(false);
        StarImage3.gameObject.SetActive(false);

        // Any score outside 1 to 3 leaves every star hidden.
        if (scoreCell == 1)
        {
            StarImage1.gameObject.SetActive(true);
        }
        else if (scoreCell == 2)
        {
            StarImage1.gameObject.SetActive(true);
            StarImage2.gameObject.SetActive(true);
        }
        else if (scoreCell == 3)
        {
            StarImage1.gameObject.SetActive(true);
            StarImage2.gameObject.SetActive(true);
            StarImage3.gameObject.SetActive(true);
        }

        int stateCell = StageDataManager.GetStageStateCell(id);
        // Locked stages skip this block and keep whatever BaseImage colour they already had.
        if ((stateCell & BitFlags.BIT_STAGE_STATE_LOCKED) == 0)
        {
            // If both the cleared and playable bits are set, cleared wins, so the stars stay
            // visible.
            if ((stateCell & BitFlags.BIT_STAGE_STATE_CLEARED) != 0)
            {
                 Debug.Log("ここ通ってない？");
                 BaseImage.color = FillColors.StageStateClearedColor;
            }
            else if((stateCell & BitFlags.BIT_STAGE_STATE_PLAYABLE) != 0)
            {
                BaseImage.color = FillColors.StageStatePlayableColor;
                StarImage1.gameObject.SetActive(false);
                StarImage2.gameObject.SetActive(false);
                StarImage3.gameObject.SetActive(false);
                UnLockIcon.gameObject.SetActive(true);
            }
        }
    }
}
