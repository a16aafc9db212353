/*
 * Spawns one or more friendly worker bees from an animator state, one every m_Interval seconds
 * while m_Count stays above zero. OnStateUpdate runs a countdown timer. Each time the timer
 * reaches zero, CreateBee places a new unit on the hex grid and can give it a harvest or move
 * task. It also applies the configured tag, touch and skin settings. After the last bee is created
 * the state calls NextState, and the camera can keep following the newest bee through m_LastBee.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class SpawnBee : BaseState
    {
        /// <summary>
        /// Hex tile the bees appear on; with m_RandomSpawnPoint set, one of its six neighbours is
        /// used instead.
        /// </summary>
        [SerializeField]
        private AxialCoords m_SpawnPoint;
        [SerializeField]
        private bool m_RandomSpawnPoint;
        /// <summary>
        /// Tile the new bee is sent to; the default AxialCoords value means the bee gets no task.
        /// </summary>
        [SerializeField]
        private AxialCoords m_GoToTarget;
        [SerializeField]
        private bool m_FollowBee;
        /// <summary>
        /// Seconds between spawns, counted against Time.deltaTime, so the delay follows the game's
        /// time scale.
        /// </summary>
        [SerializeField]
        private float m_Interval;
        [SerializeField]
        private string m_Tag;
        [SerializeField]
        private bool m_IsRambee;
        [SerializeField]
        private bool m_MarkBee;
        /// <summary>
        /// Counts down as bees are created; if it is zero or below when updates start, no bee is
        /// spawned and this state never calls NextState.
        /// </summary>
        [SerializeField]
        private int m_Count = 1;

        [SerializeField]
        private bool m_IsInteractable = true;

        /// <summary>
        /// Newest bee, read on every update when m_FollowBee is set.
        /// </summary>
        private MobileUnit m_LastBee;
        /// <summary>
        /// Counts down to the next spawn; it starts at zero, so the first bee appears on the first
        /// update.
        /// </summary>
        private float m_Timer;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Example: with m_Count 3 and m_Interval 2, bees spawn at about 0, 2 and 4 seconds,
            // and NextState is called right after the third.
            if (m_Timer <= 0.0f && m_Count > 0)
            {
                CreateBee();
                m_Timer = m_Interval;
                m_Count--;

                if (m_Count == 0)
                {
                    NextState();
                }
            }

            if (m_FollowBee)
            {
                // Centres the camera on the bounds of the bee's first child renderer every frame,
                // so the view tracks the bee as it moves.
                GameCam.Instance().FocusWorldPoint(m_LastBee.GetComponentInChildren<Renderer>().bounds.center, false, false, 0.0f);
            }

            m_Timer -= Time.deltaTime;
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        private void CreateBee()
        {
            // The cast yields null if the created unit is not a MobileUnit, and then all of the
            // setup below is skipped.
            MobileUnit unit = UnitManager.Instance().CreateFriendlyUnit(UnitManager.UnitType.WorkerBee) as MobileUnit;
            m_LastBee = unit;
            if (unit != null)
            {
                // Integer Random.Range excludes its upper bound, so the neighbour index is 0 to 5.
                Vector3 newUnitPos = m_RandomSpawnPoint ? Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(AxialCoords.GetNeighborCoords(m_SpawnPoint, UnityEngine.Random.Range(0, 6)))
                                                        : Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_SpawnPoint);

                // Lifts the bee a quarter unit above the tile's world position.
                unit.transform.position = newUnitPos + (Vector3.up * 0.25f);

                UnitAIController.TaskCommand cmd = null;
                if (m_GoToTarget != new AxialCoords())
                {
                    HexTile targetTile = Level.Instance().GetHexGrid().GetHexTile(m_GoToTarget);
                    // A tile holding a resource gets a harvest task; any other tile gets a plain
                    // move task.
                    if (targetTile.resourceType != FieldResource.ResourceType.None)
                    {
                        cmd = new HarvestResourcesTaskCommand(targetTile);
                    }
                    else
                    {
                        cmd = new GoToTileTaskCommand(Level.Instance().GetHexGrid().GetHexTile(m_GoToTarget));
                    }
                    unit.AIController.ExecuteTaskCommand(cmd);
                }

                if (!m_IsInteractable)
                {
                    unit.GetComponent<WorkerTouchControl>().enabled = false;
                }

                if (!string.IsNullOrEmpty(m_Tag))
                {
                    unit.gameObject.tag = m_Tag;
                }

                if (m_IsRambee)
                {
                    unit.GetComponent<WorkerBeeSkinManager>().ChangeToRambee();
                }
                if(m_MarkBee)
                {
                    unit.GetComponent<WorkerBeeSkinManager>().isMarked = true;
                }
            }
            if (unit != null)
            {
                // Gives every spawned bee the same facing of 150 degrees around the vertical axis.
                unit.transform.rotation = Quaternion.Euler(0f, 150f, 0f);
            }
        }
    }
}
