/*
 * Re-applies this canvas's sort override by switching overrideSorting off and back on, the same
 * toggle the dialog manager uses to keep its canvas in front. It does this at the end of the first
 * frame, and after each level load both immediately and again at the end of that frame.
 */
using UnityEngine;
using System.Collections;

using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    [RequireComponent(typeof(Canvas))]
    public class SortOrderResetter : MonoBehaviour
    {
        private void Start()
        {
            StartCoroutine(ResetSortSorder()); 
        }

        private void OnLevelWasLoaded(int in_LevelIndex)
        {
            try
            {
                Canvas canvas = GetComponent<Canvas>();
                canvas.overrideSorting = false;
                canvas.overrideSorting = true; 

                StartCoroutine(ResetSortSorder()); 
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e); 
            }
        }

        private IEnumerator ResetSortSorder()
        { 
            yield return new WaitForEndOfFrame();
            Canvas canvas = GetComponent<Canvas>();
            canvas.overrideSorting = false;
            canvas.overrideSorting = true; 

            yield return null; 
        }
    }
}
