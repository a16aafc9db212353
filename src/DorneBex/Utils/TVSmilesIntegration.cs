/*
 * Reports this device's identifiers to a remote callback URL when the component starts, at most a
 * fixed number of times per device. Start reads a saved counter, launches the request coroutine if
 * the limit is not reached, then stores the incremented count.
 */
using DorneBex.BaF.Persistence;
using System.Collections;
using UnityEngine;

namespace DorneBex.Utils
{
    public class TVSmilesIntegration : MonoBehaviour
    {
        private const string TV_SMILES_PERSISTENCE_ID = "TVSmilesCallbacks";
        /// <summary>
        /// With a limit of 1, only a start that reads a count of 0 sends a report.
        /// </summary>
        private const int MAX_CALLBACK_COUNT_PER_DEVICE = 1;

        // Use this for initialization
        private void Start()
        {
            int count = PersistenceManager.GetInt(TV_SMILES_PERSISTENCE_ID);
            if (count < MAX_CALLBACK_COUNT_PER_DEVICE)
            {
                StartCoroutine(Callback());
                // The count rises once the coroutine is launched, not when the request finishes,
                // so each device gets at most one attempt.
                PersistenceManager.Store(TV_SMILES_PERSISTENCE_ID, count + 1);
            }
        }

        private IEnumerator DemoCallback()
        {
            string deviceID = DeviceIDUtils.GetUniqueDeviceID();

            string superUniqueDeviceID = DeviceIDUtils.GetSuperUniqueDeviceID();

            Debug.Log("DeviceID: " + deviceID);

            string url = "http://callback.tracker.example/callback.pl?g=18&d=" + deviceID + "&a=" + superUniqueDeviceID + "&p=5&t=ads";
            WWW request = new WWW(url);
            yield return request;
        }

        private IEnumerator Callback()
        {
            string storeID = "47";

            string deviceID = DeviceIDUtils.GetUniqueDeviceID();

            string superUniqueDeviceID = DeviceIDUtils.GetSuperUniqueDeviceID();

            Debug.Log("DeviceID: " + deviceID);

            // The store ID goes in g, the unique device ID in d and the super-unique ID in a.
            string url = "http://callback.tracker.example/callback.pl?g=" + storeID + "&d=" + deviceID + "&a=" + superUniqueDeviceID;
            WWW request = new WWW(url);
            // Yielding waits for the request to finish, but the response is never read.
            yield return request;
        }
    }
}
