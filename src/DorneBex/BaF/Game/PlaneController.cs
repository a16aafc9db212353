/*
 * Flies a plane along a spline over target hexes and drops pesticide clouds there. Start loads the
 * plane parameters, clones the spline and runs PlaneRoutine over the level's pesticide schedule;
 * _PesicideTarget starts an extra one-flight routine at once. Each flight centres the spline above
 * the target at a random rotation, moves the plane until its hex equals the target, spawns a cloud
 * there and then flies on toward the spline's end. m_IsFlying is shared between routines, so a
 * routine waits while another routine's flight is under way. The static accessors go through
 * g_Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Config;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.Game
{
    public class PlaneController : MonoBehaviour
    {
        public enum PlaneState
        {
            WaitToSpawn,
            ApproachTarget,
            ReleasePesticide,
            FlyBack
        }

        public delegate void DelegateNearTarget();
        public delegate void DelegatePesicideRelease(AxialCoords in_Coords);
        public static event DelegatePesicideRelease OnPesitcideReleased;
        public static event DelegateNearTarget OnPlaneNearTarget;

        [SerializeField]
        Spline m_Spline;
        [SerializeField]
        float m_ApproachAngle;
        PlaneState m_State;

        [SerializeField]
        float m_AppearanceInterval = 60f;
        [SerializeField]
        float m_FlightSpeed = 1f;
        [SerializeField]
        float m_Altitude = 1f;
        [SerializeField]
        AxialCoords m_TargetTileCoords;

        [SerializeField]
        GameObject m_RendererGO;
        [SerializeField]
        PesticideCloudController m_PesticidePrefab;

        float m_SpawnTimer = 0;
        float m_CurrentSplineParam = 0;
        AxialCoords m_CurrentCoords;
        bool m_IsFlying = false;

        /// <summary>
        /// Set only at the end of Start; the static accessors find it null before then.
        /// </summary>
        static PlaneController g_Instance;

        void Start()
        {
            m_RendererGO.SetActive(false);

            PesticideParameters pesticideParams = GameParams.globalParameters.pesticideParameters;
            m_AppearanceInterval = pesticideParams.planeAppearanceInterval;
            m_FlightSpeed = pesticideParams.planeSpeed;
            m_Altitude = pesticideParams.altitudeAboveTarget;

            // Working on a clone means moving and rotating the spline for each target leaves the
            // referenced object untouched.
            m_Spline = Instantiate(m_Spline.gameObject).GetComponent<Spline>();

            if (Level.Instance().pesticideData != null)
            {
                StartCoroutine(PlaneRoutine(
                    Level.Instance().pesticideData
                ));
            }

            g_Instance = this;
        }

        IEnumerator PlaneRoutine(PesticideData[] in_Data)
        {
            for (int i = 0; i < in_Data.Length; i++)
            {
                // Each delay starts after the previous flight in this routine has ended; for the
                // first entry it starts when the routine starts.
                yield return new WaitForSeconds(in_Data[i].deltaTime);

                // Yielding false waits one frame. A flight from another routine holds this one
                // here until it sets m_IsFlying back to false.
                while (m_IsFlying)
                    yield return false;
                m_IsFlying = true;

                m_RendererGO.SetActive(true);
                SelectTarget(in_Data[i].targetCoords);
                // The loop ends only when the plane's current hex equals the target.
                // OnPlaneNearTarget fires on every frame while the plane is within distance 3, not
                // once per flight.
                while (m_CurrentCoords != m_TargetTileCoords)
                {
                    if (OnPlaneNearTarget != null && AxialCoords.Distance(m_CurrentCoords, m_TargetTileCoords) <= 3)
                        OnPlaneNearTarget();

                    ProgressOnSpline();
                    yield return false;
                }
                ReleasePesticide();
                if (OnPesitcideReleased != null)
                    OnPesitcideReleased(m_TargetTileCoords);

                // After the release the plane keeps going to 0.99 of the spline; the parameter is
                // then reset to 0 for the next flight.
                while (m_CurrentSplineParam < 0.99f)
                {
                    ProgressOnSpline();
                    yield return false;
                }
                m_CurrentSplineParam = 0;
                m_IsFlying = false;
            }
        }

        public static void _PesicideTarget(AxialCoords in_Coords)
        {
            g_Instance.PesticideTarget(in_Coords);
        }

        /// <summary>
        /// Builds a one-entry schedule with zero delay. If a flight is already under way, the new
        /// routine waits on m_IsFlying.
        /// </summary>
        void PesticideTarget(AxialCoords in_Coords)
        {
            PesticideData[] data = new PesticideData[1];
            data[0].deltaTime = 0f;
            data[0].targetCoords = in_Coords;

            StartCoroutine(PlaneRoutine(data));
        }

        public static AxialCoords GetPlaneCoords()
        {
            return g_Instance.m_CurrentCoords;
        }

        void SetState(PlaneState in_NextState)
        {
            m_State = in_NextState;
        }

        /// <summary>
        /// Picks a random entry from the level's pesticide targets; returns false when that array
        /// is null or empty.
        /// </summary>
        bool SelectTarget()
        {
            AxialCoords[] pestTargets = Level.Instance().pesticideTargets;
            if (pestTargets != null && pestTargets.Length > 0)
            {
                int targetIdx = Random.Range(0, pestTargets.Length);

                SelectTarget(pestTargets[targetIdx]);

                return true;
            }
            return false;
        }

        bool SelectTarget(AxialCoords in_Coords)
        {
            m_TargetTileCoords = in_Coords;

            // A random approach heading between -180 and 180 degrees around the vertical axis.
            m_ApproachAngle = Random.Range(-180f, 180f);

            // Setup spline
            m_Spline.transform.rotation = Quaternion.AngleAxis(m_ApproachAngle, Vector3.up);
            // The spline is placed at the target tile's world position, raised by m_Altitude.
            m_Spline.transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_TargetTileCoords) + new Vector3(0, m_Altitude, 0);

            return true;
        }

        void ProgressOnSpline()
        {
            // The step is speed × deltaTime / spline length. Example: a length of 40, a speed of 4
            // and a deltaTime of 0.02 give 0.002 per frame, so the full parameter range 0 to 1
            // takes 500 frames.
            float paramStep = 1 / m_Spline.Length * m_FlightSpeed * Time.deltaTime;
            m_CurrentSplineParam += paramStep;

            Vector3 pos = m_Spline.GetPositionOnSpline(m_CurrentSplineParam);
            Quaternion orientation = m_Spline.GetOrientationOnSpline(m_CurrentSplineParam);

            transform.position = pos;
            transform.rotation = orientation;

            // The target comparison in PlaneRoutine relies on this hex being updated every step.
            m_CurrentCoords = Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(transform.position);
        }

        void ReleasePesticide()
        {
            PesticideCloudController pesticide = Instantiate<PesticideCloudController>(m_PesticidePrefab);
            // At this point m_CurrentCoords equals the target, so the cloud is centred on the
            // target tile.
            pesticide.Initialise(m_CurrentCoords);
            AudioManager.PlaySound(SoundType.Game_PesticidePlane_Spray, transform.position);
        }
    } //End class
} //End namespace
