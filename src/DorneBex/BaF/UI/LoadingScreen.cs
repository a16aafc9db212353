/*
 * Runs the loading screen. It replaces the music with the pause track, shows a random tip and
 * animates a "Loading" label with growing dots. It also spawns a worker bee prefab, which OnUpdate
 * keeps at its anchor, offset by -10 on z, while the screen is active.
 */
#region Using

using System;
using System.Collections;
using DorneBex.Utils;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

#endregion

namespace DorneBex.BaF.UI
{
    public class LoadingScreen : MenuBaseComponent
    {
        #region Fields

        [SerializeField]
        private int m_NumberOfTips = 8;

        [SerializeField]
        private Text m_TipLabel;

        [SerializeField]
        private Transform m_WorkerBeePrefab = null;

        [SerializeField]
        private Transform m_WorkerBeeAnchor = null;

        [SerializeField]
        private Text m_LoadingLabel;
        
        private float m_UpdateThreshold;

        private Transform m_WorkerBeeInstance = null;

        #endregion

        #region Methods

        public override void OnEnter()
        {
            AudioManager.StopAllSounds(SoundCategory.CategoryType.Music);
            AudioManager.ClearSoundQueue();
            AudioManager.PlaySound(SoundType.Music_Pause, true);
            
            m_WorkerBeeInstance = Instantiate<Transform>(m_WorkerBeePrefab);
            m_WorkerBeeInstance.position = m_WorkerBeeAnchor.position - (new Vector3(0, 0, 10));

            // Unity's int Range excludes the upper bound, so with 8 tips the key runs from Tip1 to
            // Tip8.
            int index = UnityEngine.Random.Range(1, m_NumberOfTips + 1);
            m_TipLabel.text = LocalizationManager.GetTermTranslation("LoadingScreen/Tip" + index.ToString());

            m_UpdateThreshold = 0.2f;

            base.OnEnter();

            StartCoroutine(AnimateLoadingIndicator());
        }

        public override void OnExit()
        {
            base.OnExit();

            // Once the reference is dropped, OnUpdate stops moving the bee.
            m_WorkerBeeInstance = null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (m_WorkerBeeInstance != null && m_WorkerBeeAnchor != null)
            {
                m_WorkerBeeInstance.position = m_WorkerBeeAnchor.position - (new Vector3(0, 0, 10));
            }
        }

        /// <summary>
        /// Cycles every 1.8 s through the text with zero to five dots, 0.3 s per state, until the
        /// coroutine is stopped.
        /// </summary>
        private IEnumerator AnimateLoadingIndicator()
        {
            while (true)
            {
                string loadingString = ScriptLocalization.LoadingScreen.Loading + " ";
                m_LoadingLabel.text = loadingString;

                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.3f));

                for (int i = 0; i < 5; i++)
                {
                    loadingString += ".";
                    m_LoadingLabel.text = loadingString;

                    yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.3f));
                }
            }
        }

        #endregion
    }
}
