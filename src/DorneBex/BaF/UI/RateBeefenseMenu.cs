using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Controller for the "rate me" window, populates the reward screen. Btw, friendly users "Like" this window. 
    /// </summary>
    public class RateBeefenseMenu : MenuBaseComponent
    {

        #region SERIALIZED MEMBERS
        [SerializeField]
        private Text m_HoneyDewLabel;
        [SerializeField]
        private GameObject m_AskForRatingContent;
        [SerializeField]
        private GameObject m_RewardContent;
        [SerializeField]
        private Button m_OKButton;

        #endregion SERIALIZED MEMBERS
        private bool m_RequestShowReward;
        private bool m_ShowReward;



        #region ---------Init - Deinit------------------
        private void OnApplicationFocus(bool in_Focus)
        {
            if (!in_Focus && m_RequestShowReward)
            {
                m_RequestShowReward = false;
                m_ShowReward = true;
            }

            if (in_Focus && m_ShowReward)
            {
                StartCoroutine(AnimateReward());
            }
        } 


        public override void OnEnter()
        {
            base.OnEnter();

            //Don't show again
            PersistenceManager.SetRatingRequestShown(true);

            m_AskForRatingContent.SetActive(true);
            m_RewardContent.SetActive(false);

            if (PersistenceManager.IsRatingCompleted())
            {
                if (!PersistenceManager.IsRatingRewardCompleted())
                {
                    StartCoroutine(AnimateReward());
                }
                else
                {
                    m_AskForRatingContent.SetActive(false);
                }

                m_RewardContent.SetActive(true);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
        #endregion



        #region --------- HELPERS -------------------------------

        private void OpenAppStore()
        {
        #if UNITY_EDITOR
            Application.OpenURL("http://developer.example/");
        #elif UNITY_IPHONE
            Application.OpenURL("https://itunes.apple.com/us/app/idYOUR_APP_ID");
        #endif
        }



        private IEnumerator AnimateReward()
        {
            m_ShowReward = false;

            m_AskForRatingContent.SetActive(false);
            m_RewardContent.SetActive(true);

            //Display reward for a few seconds
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(3));

            //Give reward
            PersistenceManager.AddHoneyDew(1000);
            PersistenceManager.SetRatingRewardCompleted(true);
        }
        
        

        #endregion -------- HELPERS -----------

        #region --------- EVENT CALLBACKS -----------------------------



        public void OnConfirmRatingButtonPressed()
        {
            PersistenceManager.SetRatingCompleted(true);
            m_RequestShowReward = true;
            OpenAppStore();
        }



        public void OnCancelPressed()
        {
            gameObject.GetComponent<Animator>().SetTrigger("Close");
        }



        #endregion


        // ---------CALLBACKS----------------------------------
        public void OnCloseAnimationFinished()
        {
            try
            {
                MenuManager.Instance().GoBack();
            }

            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
    }
}
