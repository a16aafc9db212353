/*
 * Callbacks for when a character or its speech box finishes moving in or out.
 */
using UnityEngine;

namespace DorneBex.BaF.UI{
  public interface ICharacterAnimationEventListener {
    void OnCharacterMoveInFinished();
    void OnCharacterMoveOutFinished();   
    void OnSpeechBoxMoveInFinished();
    void OnSpeechBoxMoveOutFinished(); 
  }
}
