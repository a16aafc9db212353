/*
 * A designer-edited asset holding how one speaking character looks and sounds: name, sprite,
 * speech-box and font colours, offset, scale, voice sound and voice pitch.
 */
namespace DorneBex.BaF.Config
{
	using UnityEngine;
	using Audio;

	[System.Serializable]
	public class CharacterConfig : ScriptableObject {
		//---------------------------------------------------------------------
		// Members
		//---------------------------------------------------------------------
		public string characterName = null;
		public Sprite sprite = null;
		public Color speechBoxColor;
		public float offset = 0f;
		public SoundType voiceSound = SoundType.UI_NPC_Voice;
		public float voicePitch = 1f;
		public Color fontColor = Color.white;
		public float scale = 1f;
	}
}
