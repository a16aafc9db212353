/*
 * Tracks how many sources currently hold each kind of pause and drives Unity's global time scale
 * from them. Awake creates one counter per PauseType. SetPauseEnabled raises or lowers a counter,
 * sets Time.timeScale to 0 while any counter is above zero and to 1 otherwise, and then raises
 * OnPauseStateChanged. Resume clears every counter at once. The static members reach the counters
 * through Instance, so they rely on Awake having filled them first.
 */
namespace DorneBex.BaF.Game
{
    using System;
    using System.Collections.Generic;
    using DorneBex.Utils;
    using UnityEngine;

    public class PauseManager : PrivateSingleton<PauseManager>
    {
        /// <summary>
        /// The numeric values are never read here; each declared member simply gets its own
        /// counter.
        /// </summary>
        public enum PauseType
        {
            GamePaused = 10,
            CharacterDialog = 20,
            ModalDialog = 30,
            NonExclusiveMenu = 40,
        }

        private Array m_PauseTypeValues;

        /// <summary>
        /// One counter per pause type; a value above zero means that type is active.
        /// </summary>
        private Dictionary<PauseType, int> m_PauseStates = new Dictionary<PauseType, int>();

        public delegate void DelegatePauseStateChanged(PauseType in_NewState, bool in_Value);

        public static event DelegatePauseStateChanged OnPauseStateChanged;

        private void Awake()
        {
            m_PauseTypeValues = Enum.GetValues(typeof(PauseType));

            for (int iIndex = 0; iIndex < Instance.m_PauseTypeValues.Length; ++iIndex)
                m_PauseStates.Add((PauseType)Instance.m_PauseTypeValues.GetValue(iIndex), 0);
        }

        private void Update()
        {
        }

        /// <summary>
        /// Each type is reset with in_ResetCounts, so stacked holds are dropped in one go, and
        /// OnPauseStateChanged fires once per type with false.
        /// </summary>
        public static void Resume()
        {
            foreach (PauseType iPauseType in Enum.GetValues(typeof(PauseType)))
                SetPauseEnabled(iPauseType, false, true);

            UpdateTimeScale();
        }

        public static void SetPauseEnabled(PauseType in_PauseType, bool in_Value, bool in_ResetCounts = false)
        {
            if (Instance.m_PauseStates.ContainsKey(in_PauseType))
            {
                if (in_Value)
                {
                    // GamePaused and CharacterDialog act as on/off flags: enabling sets 1, so two
                    // enables are undone by a single disable. The other types stack: two
                    // ModalDialog enables give 2, one disable leaves 1, and the game stays paused.
                    if (in_PauseType == PauseType.GamePaused || in_PauseType == PauseType.CharacterDialog)
                    {
                        Instance.m_PauseStates[in_PauseType] = 1;
                    }
                    else
                    {
                        Instance.m_PauseStates[in_PauseType]++;
                    }
                }
                else
                {
                    // Disabling never goes below 0; in_ResetCounts drops the count straight to 0
                    // however many enables came before.
                    if (in_ResetCounts)
                        Instance.m_PauseStates[in_PauseType] = 0;
                    else
                        Instance.m_PauseStates[in_PauseType] = Mathf.Max(0, Instance.m_PauseStates[in_PauseType] - 1);
                }


                UpdateTimeScale();

                // Listeners run after Time.timeScale is updated. The event fires with in_Value
                // even when the count did not change, such as a disable at 0. A type missing from
                // the dictionary changes nothing and raises no event.
                if (OnPauseStateChanged != null)
                    OnPauseStateChanged(in_PauseType, in_Value);
            }
        }

        public static bool IsPaused()
        {
            bool isPaused = false;

            // True as soon as any counter is above zero.
            for (int iIndex = 0; iIndex < Instance.m_PauseTypeValues.Length; ++iIndex)
                isPaused |= Instance.m_PauseStates[(PauseType)Instance.m_PauseTypeValues.GetValue(iIndex)] > 0;

            return isPaused;
        }

        public static bool IsPaused(PauseType in_PauseType)
        {
            if (Instance.m_PauseStates.ContainsKey(in_PauseType))
                return Instance.m_PauseStates[in_PauseType] > 0;

            return false;
        }

        private static void UpdateTimeScale()
        {
            if (IsPaused())
                Time.timeScale = 0.0f;
            else
                Time.timeScale = 1.0f;
        }
    }
}
