// Stand-in for UnityEngine.UI.Toggle and ToggleGroup (Unity can't run here): isOn with onValueChanged; a click flips it, a group keeps at most one on (and one always on unless allowSwitchOff).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                SetGroup(value);
                m_Group = value;
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        private void SetGroup(ToggleGroup in_NewGroup)
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
            if (in_NewGroup != null && IsActive())
            {
                in_NewGroup.RegisterToggle(this);
                if (m_IsOn)
                    in_NewGroup.NotifyToggleOn(this);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn)
                    m_Group.NotifyToggleOn(this);
            }
        }

        protected override void OnDisable()
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        // Sets the value; in an active group with switch-off not allowed, the last toggle on stays on.
        private void Set(bool in_Value, bool in_SendCallback)
        {
            if (m_IsOn == in_Value)
                return;
            m_IsOn = in_Value;
            // Checks only that this toggle is active; Unity's Toggle also requires the group to be
            // active and enabled before applying its rules.
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            if (in_SendCallback && m_OnValueChanged != null)
                m_OnValueChanged.Invoke(m_IsOn);
        }

        // Called by the group when another toggle turns on.
        internal void SetIsOnWithoutGroup(bool in_Value)
        {
            if (m_IsOn == in_Value)
                return;
            m_IsOn = in_Value;
            if (m_OnValueChanged != null)
                m_OnValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        /// <summary>
        /// This stub has no start-up pass; Unity's ToggleGroup turns a toggle on at Start when none
        /// is on and switch-off is not allowed.
        /// </summary>
        [SerializeField] private bool m_AllowSwitchOff;

        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        // Turns every other toggle of the group off.
        public void NotifyToggleOn(Toggle toggle)
        {
            // Does not first check that the toggle is registered; Unity's ToggleGroup throws an
            // ArgumentException for a toggle outside the group.
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other != toggle && other != null)
                    other.SetIsOnWithoutGroup(false);
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t != null && t.isOn);
        }
    }
}
