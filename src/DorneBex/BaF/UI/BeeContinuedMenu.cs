/*
 * Plays a scripted conversation between two characters as a menu, then opens a configured next
 * menu. OnEnter resets the index, places and shows both start characters and speaks the first
 * entry. Each OnTalkEnded event advances the index and speaks the next entry. After the last
 * entry, the EndDialog coroutine hides the characters, triggers the close animation and leaves
 * cinema mode. Half a second later it opens m_NextMenu.
 */
using System.Collections;
using DorneBex.BaF.Config;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class BeeContinuedMenu : MenuBaseComponent 
    {
        [SerializeField]
        private DialogEntity[] m_Dialog;
        [SerializeField]
        private CharacterConfig m_LeftStartCharacter;
        [SerializeField]
        private CharacterConfig m_RightStartCharacter;
        [SerializeField]
        private MenuID m_NextMenu;
        /// <summary>
        /// When set, each entry's text is treated as a localization term and translated before
        /// display; otherwise it is shown as written.
        /// </summary>
        [SerializeField]
        private bool m_IsLocaKey = false;
        /// <summary>
        /// Index into m_Dialog of the entry currently spoken; reset to 0 on every OnEnter.
        /// </summary>
        private int m_DialogIndex = 0;

        [System.Serializable]
        public class DialogEntity
        {
            public CharacterConfig m_Character;
            public CharacterDialog.Side m_Side;
            public string m_Text;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            m_DialogIndex = 0;

            CharacterDialog.StartDialog(null, null);
            CharacterDialog.SetCharacter(CharacterDialog.Side.Left, m_LeftStartCharacter);
            CharacterDialog.Show(CharacterDialog.Side.Left);
            CharacterDialog.SetCharacter(CharacterDialog.Side.Right, m_RightStartCharacter);
            CharacterDialog.Show(CharacterDialog.Side.Right);
            // Speaks the first entry at once, so m_Dialog must hold at least one entry.
            CharacterDialog.Talk(m_Dialog[m_DialogIndex].m_Side, m_IsLocaKey ? I2.Loc.LocalizationManager.GetTermTranslation(m_Dialog[m_DialogIndex].m_Text) : m_Dialog[m_DialogIndex].m_Text);
            // Removing before adding keeps a single subscription even if OnEnter runs again
            // without OnExit in between.
            CharacterDialog.OnTalkEnded -= HandleOnTalkEnded;
            CharacterDialog.OnTalkEnded += HandleOnTalkEnded;

            CinemaModeController.CinemaOn();
        }

        public override void OnExit()
        {
            base.OnExit();
            CharacterDialog.OnTalkEnded -= HandleOnTalkEnded;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        IEnumerator EndDialog()
        {
            CharacterDialog.EndTalk(CharacterDialog.Side.Left);
            CharacterDialog.EndTalk(CharacterDialog.Side.Right);
            CharacterDialog.Hide(CharacterDialog.Side.Left);
            CharacterDialog.Hide(CharacterDialog.Side.Right);
            // Unsubscribed before the wait, so a later talk-ended event cannot advance the index
            // past the end.
            CharacterDialog.OnTalkEnded -= HandleOnTalkEnded;
            GetComponent<Animator>().SetTrigger("Close");
            GetComponent<Animator>().SetTrigger("Close");
            CinemaModeController.CinemaOff();
            
            // WaitForSeconds uses scaled time. This gives the close animation half a second before
            // the next menu is opened through the manager.
            yield return new WaitForSeconds(0.5f);

            MenuManager.Instance().OpenMenu(m_NextMenu);
        }

        private void HandleOnTalkEnded(CharacterDialog.Side in_Side)
        {
            ++m_DialogIndex;
            
            // Example: with three entries, the end of the third talk raises the index to 3, which
            // ends the dialog instead of indexing past the array.
            if(m_DialogIndex >= m_Dialog.Length)
            {
                StartCoroutine(EndDialog());
                return;
            }
            
            CharacterDialog.Talk(m_Dialog[m_DialogIndex].m_Side, m_IsLocaKey ? I2.Loc.LocalizationManager.GetTermTranslation(m_Dialog[m_DialogIndex].m_Text) : m_Dialog[m_DialogIndex].m_Text);
        }
    }
}
