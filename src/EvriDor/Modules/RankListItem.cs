/*
 * Shows one leaderboard row: the rank as a crown sprite or a number, plus avatar, name and score.
 * The avatar, name and score setters also make their element visible, so a reused row can be
 * cleared with DisableAllInfo and then refilled. The crown and the number are shown or hidden only
 * by their Enable methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvriDor.Modules
{
    public class RankListItem : MonoBehaviour
    {

        public Image boxImage;
        public Image crownRank;
        public Text numRank;
        public Image avatar;
        public Image avatarFrame;
        public Text userName;
        public Text userScore;

        public void SetBoxImage(Sprite image)
        {
            boxImage.sprite = image;
        }


        public void SetCrownRank(Sprite crownSprite)
        {
            crownRank.sprite = crownSprite;
        }

        public void EnableCrownRank(bool enable)
        {
            crownRank.gameObject.SetActive(enable);
        }


        public void SetNumRank(string rankNum)
        {
            numRank.text = rankNum;
        }

        public void EnableNumRank(bool enable)
        {
            numRank.gameObject.SetActive(enable);
        }

        public void SetUserAvatar(Sprite avatarSprite)
        {
            avatar.sprite = avatarSprite;
            avatarFrame.gameObject.SetActive(true);
        }

        public void SetUserName(string name)
        {
            userName.text = name;
            userName.gameObject.SetActive(true);
        }

        public void SetScore(string score)
        {
            userScore.text = score;
            userScore.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides everything except boxImage. Only crownRank is null-checked, so the other fields
        /// must be assigned or this throws.
        /// </summary>
        public void DisableAllInfo()
        {
            if (crownRank != null)
                crownRank.gameObject.SetActive(false);

            numRank.gameObject.SetActive(false);
            avatarFrame.gameObject.SetActive(false);
            userName.gameObject.SetActive(false);
            userScore.gameObject.SetActive(false);

        }


    }
}
