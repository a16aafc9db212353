/*
 * Switches this canvas to screen-space-camera mode with a camera found in the scene, but only when
 * the loaded level is named "menu". The check runs in Awake and, after each level load, at the end
 * of the frame following the load callback.
 */
using UnityEngine;
using DorneBex.Utils;

namespace DorneBex
{
    [RequireComponent(typeof(Canvas))]
    public class SetUICamera : MonoBehaviour
    {
        private void Awake()
        {
            UpdateCamera(); 
        }

        private void Update()
        {
        }

        private void OnLevelWasLoaded(int in_Level)
        {
            try
            {
                // The try block covers only starting the coroutine; an exception thrown later
                // inside UpdateCameraRoutine is not caught here.
                StartCoroutine(UpdateCameraRoutine());
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void UpdateCamera()
        {
            if (Application.loadedLevelName == "menu")
            {
                Canvas canvas = GetComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                // FindObjectOfType returns one active camera; when the scene has several, which
                // one is not specified.
                canvas.worldCamera = FindObjectOfType<Camera>(); 
            }
        }

        private System.Collections.IEnumerator UpdateCameraRoutine()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame(); 
            UpdateCamera();
        }
    }
}
