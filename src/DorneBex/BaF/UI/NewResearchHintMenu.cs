/*
 * Shows a hint after a level unlocks new research. On entry it takes one pending technology
 * identifier from PersistenceManager and looks up that identifier's localization key in the
 * serialized hint table. It then types the translated text into a speech box, one character at a
 * time, in a coroutine that runs on unscaled time. If there is no identifier or no matching entry,
 * the menu closes at once. When the player presses OK, it opens the research menu on the matching
 * tab and then plays its own close animation.
 */
using I2.Loc;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.ScriptSequence;
using DorneBex.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace DorneBex.BaF.UI
{
    /// <summary>
    /// This menu is shown after the player has unlocked a new research element by completing a level.
    /// Players can use this dialog to open the necessary research menu.
    /// </summary>
    public class NewResearchHintMenu : MenuBaseComponent
    {

        /// <summary>
        /// Mapping of locaKeys to technology identifiers (name)
        /// </summary>
        [System.Serializable]
        public struct TechnologyHintData
        {
            public string identifier;
            public string locaKey;
        }


        [SerializeField]
        private float m_TextTypeDelay = 0.1f;
        [SerializeField]
        private Text m_SpeechBoxLabel;
        [SerializeField]
        private TechnologyHintData[] m_TechnologyHints;
        [SerializeField]
        private GameObject m_WindowContent;
        [SerializeField]
        private Animator m_SpeechBoxAnimator;
        private string[] m_PendingNewTechnologies;
        private string m_CurrentTechnologyIdentifier;
        private bool m_TextSkipped;

        private HighlightController.Highlight m_Highlight;



        public override void OnEnter()
        {
            base.OnEnter();

            // The identifier is kept in a field because OpenResearchMenu compares it again when OK
            // is pressed.
            m_CurrentTechnologyIdentifier = PersistenceManager.PopPendingNewTechnology();  

            // A null or empty identifier skips the lookup and falls through to closing the menu.
            if (m_CurrentTechnologyIdentifier != null && m_CurrentTechnologyIdentifier.Length > 0)
            {
                // The first entry with a matching identifier wins. The return means the close call
                // below only runs when nothing matched.
                for (int i = 0; i < m_TechnologyHints.Length; i++)
                {
                    if (m_TechnologyHints[i].identifier == m_CurrentTechnologyIdentifier)
                    {
                        string txt = LocalizationManager.GetTermTranslation(m_TechnologyHints[i].locaKey, false);
                        StartCoroutine(AnimateHint(txt));
                        return;
                    }
                }
            }

            //There are no new technologies (Lower star count than previously)
            MenuManager.Instance().CloseActiveMenu();
        }



        public override void OnExit()
        {
            base.OnExit();
        }



        public override void OnUpdate()
        {
            base.OnUpdate();
        }



        private IEnumerator AnimateHint(string in_HintText)
        {
            // The content stays hidden until typing ends. The skip flag is reset so a skip left
            // over from an earlier run cannot cut this text short.
            m_WindowContent.SetActive(false);
            m_TextSkipped = false;

            //Start text effect
            m_SpeechBoxLabel.text = in_HintText;
            TypedTextEffect textEffect = m_SpeechBoxLabel.GetComponent<TypedTextEffect>();
            // CharacterCount is both the number of characters shown and the index of the next
            // character, so starting at 0 shows nothing.
            textEffect.CharacterCount = 0;

            //Wait a bit
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(1.0f));

            //Show the avatar
            m_SpeechBoxAnimator.SetTrigger("MoveIn");

            //Wait a bit
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            //Animate the dialog
            bool tagActive = false;
            while (textEffect.CharacterCount < in_HintText.Length && !m_TextSkipped)
            {
                // The character is read before the increment, so after this step the count
                // includes it.
                char character = in_HintText[textEffect.CharacterCount];
                textEffect.CharacterCount++;

                // Characters from '<' through '>' add no wait. With "<b>X</b>", for example, the
                // tag "<b>" and then "X" with its delay appear, so markup never shows half-typed.
                if (character == '<')
                {
                    tagActive = true;
                }

                //Don't wait when typing special characters (for level names and point count)
                if (!tagActive)
                {
                    // Sentence-ending punctuation pauses for 0.5 s; any other character pauses for
                    // m_TextTypeDelay, which defaults to 0.1 s.
                    if (character == '.' || character == '?' || character == '!')
                    {
                        yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));
                    }
                    else
                    {
                        yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_TextTypeDelay));
                    }
                }

                if (character == '>')
                {
                    tagActive = false;
                }
            }

            // This reveals any remaining characters at once when the loop ended because of a skip.
            textEffect.CharacterCount = in_HintText.Length;

            //Wait a bit
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            m_WindowContent.SetActive(true);
        }



        private void OpenResearchMenu()
        {
            ResearchMenu researchMenu = MenuManager.Instance().OpenMenu(MenuID.Research) as ResearchMenu;

            // "Research_Permanent" selects tab 1. Any other identifier selects tab 0 and scrolls
            // to the tower whose enum name equals it. If no name matches, the list does not
            // scroll.
            if (m_CurrentTechnologyIdentifier.Equals("Research_Permanent"))
            { 
                researchMenu.tabBar.ActivateTab(1);
            }
            else
            {
                researchMenu.tabBar.ActivateTab(0);

                //Scroll to the new technology
                foreach (Units.UnitManager.UnitType towerType in Units.UnitManager.towerTypes)
                {
                    if (m_CurrentTechnologyIdentifier.Equals(towerType.ToString()))
                    {
                        researchMenu.towerUpgradesTab.ScrollToTower(towerType);
                    }
                }
            }

            // The research menu is already open at this point; this only starts this hint's close
            // animation.
            OnCloseButtonPressed();
        }


        //------ EVENT CALLBACKS -----------------------------
        public void OnDialogSkipped()
        {
            // The typing loop reads this flag only after its current wait ends, so a skip takes
            // effect after at most one delay.
            m_TextSkipped = true;
        }



        public void OnOkButtonPressed()
        {
            OpenResearchMenu();
        }



        public void OnCloseButtonPressed()
        {
            // Only the animator trigger fires here; the menu is removed from MenuManager in
            // OnCloseAnimationFinished.
            gameObject.GetComponent<Animator>().SetTrigger("Close");
        }



        public void OnCloseAnimationFinished()
        {
            try
            {
                MenuManager.Instance().CloseMenu(this);
            }

            catch (System.Exception ex)
            {
                // Failures are handed to ExceptionHandler instead of escaping the callback.
                ExceptionHandler.HandleException(ex);
            }
        }
    }

}
