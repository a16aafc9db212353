/*
 * Plays a worker bee's select, release and release-fail sounds at a pitch of 1.0 plus a random
 * offset between 0.1 and 0.5, chosen once per instance so each bee sounds slightly different.
 */
using UnityEngine;

using DorneBex.BaF.Audio;

namespace DorneBex.BaF.Units{
  public class WorkerBeeVoice : MonoBehaviour {
    private readonly float PITCH = 1.0f;
    private float m_PitchOffset;

    void Awake()
    {
      m_PitchOffset = UnityEngine.Random.Range(0.1f, 0.5f);
    }
  
    public void PlaySelectSound()
    {
      AudioManager.PlaySound(SoundType.Game_BeeSelect, false, GetPitch());
    }

    public void PlayReleaseSound()
    {
      AudioManager.PlaySound(SoundType.Game_BeeRelease, false, GetPitch());
    }

    public void PlayReleaseFailSound()
    {
      AudioManager.PlaySound(SoundType.Game_BeeReleaseFail, false, GetPitch());
    }

    /// <summary>
    /// An offset of 0.3 gives a pitch of 1.3 for every sound of this bee.
    /// </summary>
    float GetPitch() { return PITCH + m_PitchOffset; }
  
  }
}
